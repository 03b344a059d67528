/*
 * Tracks daily missions for each user. Mission definitions are read once from a JSON text asset
 * into missionList. Each new day, four of them are drawn at random and stored as JSON in
 * PlayerPrefs. Daily counters (runs, distance, gold, gold spent, upgrades, props, boxes) are kept
 * under PlayerPrefs keys ending in the user id, and they feed each mission's progress. Game code
 * adds to the counters through the public setters and RecordEndlessData. GetMission reloads the
 * stored list, copies counter values into curCount and saves it back. Every daily value has its
 * own CheckDate stamp, so each one resets the first time it is touched on a new day.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Text;
using System.Security.Cryptography;


public class MissionController
{
    /// <summary>
    /// Created lazily by Instance on first access.
    /// </summary>
    private static MissionController instance = null;

    /// <summary>
    /// Wraps the day's list so JsonUtility has an object at the top level, since it does not
    /// serialize a bare List.
    /// </summary>
    [Serializable]
    private class TodayMission
    {
        public List<Mission> missions;
        public TodayMission(List<Mission> missions)
        {
            this.missions = missions;
        }
    }

    /// <summary>
    /// One row of the MissionInfo asset; rewardID and rewardCount hold pipe-separated lists that
    /// are paired by position.
    /// </summary>
    [Serializable]
    public class MissionData
    {
        public int id;
        public string description;
        public int targetCount;
        public string rewardID;
        public string rewardCount;
    }

    /// <summary>
    /// Every mission definition in asset order; it stays null if the asset fails to load, and daily
    /// lists are drawn from it.
    /// </summary>
    List<Mission> missionList;

    /// <summary>
    /// Number of missions drawn per day, and the divisor of the completion rate.
    /// </summary>
    int todayMissionCount = 4;

    /// <summary>
    /// Prevent create object
    /// </summary>
    private MissionController()
    {
        // Runs once, when Instance first builds the singleton.
        InitMissionData();
    }

    public static MissionController Instance
    {
        get { return instance ?? (instance = new MissionController()); }
    }

    /// <summary>
    /// JSON of the TodayMission wrapper for this user; it has no date stamp of its own, and
    /// GetMission's MissionStatus stamp decides when it is replaced.
    /// </summary>
    private string TodayMissions
    {
        get { return PlayerPrefs.GetString("TodayMissions" + GameManager.Instance.UserID); }
        set { PlayerPrefs.SetString("TodayMissions" + GameManager.Instance.UserID, value); }
    }

    /// <summary>
    /// Count of endless runs today. Like the other counters here, the setter adds to the stored
    /// value instead of replacing it: stored 2 plus TodayEndless = 1 gives 3. On the first write of
    /// a new day the value is stored as given.
    /// </summary>
    private int TodayEndless
    {
        get
        {
            // CheckDate writes today's stamp as a side effect, so the first read of a new day
            // stores 0 and later reads on that day take this branch.
            if (CheckDate("TodayEndless"))
            {
                return PlayerPrefs.GetInt("TodayEndless" + GameManager.Instance.UserID, 0);
            }
            else
            {
                PlayerPrefs.SetInt("TodayEndless" + GameManager.Instance.UserID, 0);
                return 0;
            }
        }
        set
        {
            if (CheckDate("TodayEndless"))
            {
                int temp = PlayerPrefs.GetInt("TodayEndless" + GameManager.Instance.UserID, 0);
                PlayerPrefs.SetInt("TodayEndless" + GameManager.Instance.UserID, temp + value);
            }
            else
            {
                PlayerPrefs.SetInt("TodayEndless" + GameManager.Instance.UserID, value);
            }
        }
    }

    /// <summary>
    /// Total distance today, summed on each write and truncated to int when copied into mission
    /// progress.
    /// </summary>
    private float TodayDistance
    {
        get
        {
            if (CheckDate("TodayDistance"))
            {
                return PlayerPrefs.GetFloat("TodayDistance" + GameManager.Instance.UserID, 0);
            }
            else
            {
                PlayerPrefs.SetFloat("TodayDistance" + GameManager.Instance.UserID, 0);
                return 0;
            }
        }
        set
        {
            if (CheckDate("TodayDistance"))
            {
                float temp = PlayerPrefs.GetFloat("TodayDistance" + GameManager.Instance.UserID, 0);
                PlayerPrefs.SetFloat("TodayDistance" + GameManager.Instance.UserID, temp + value);
            }
            else
            {
                PlayerPrefs.SetFloat("TodayDistance" + GameManager.Instance.UserID, value);
            }
        }
    }

    private int TodayGold
    {
        get
        {
            if (CheckDate("TodayGold"))
            {
                return PlayerPrefs.GetInt("TodayGold" + GameManager.Instance.UserID, 0);
            }
            else
            {
                PlayerPrefs.SetInt("TodayGold" + GameManager.Instance.UserID, 0);
                return 0;
            }
        }
        set
        {
            if (CheckDate("TodayGold"))
            {
                int temp = PlayerPrefs.GetInt("TodayGold" + GameManager.Instance.UserID, 0);
                PlayerPrefs.SetInt("TodayGold" + GameManager.Instance.UserID, temp + value);
            }
            else
            {
                PlayerPrefs.SetInt("TodayGold" + GameManager.Instance.UserID, value);
            }
        }
    }

    /// <summary>
    /// Best single-run distance today: the setter keeps the larger of the stored and new values, so
    /// stored 120 and value 80 leaves 120.
    /// </summary>
    private float TodayHighestDistance
    {
        get
        {
            if (CheckDate("TodayHighestDistance"))
            {
                return PlayerPrefs.GetFloat("TodayHighestDistance" + GameManager.Instance.UserID, 0);
            }
            else
            {
                PlayerPrefs.SetFloat("TodayHighestDistance" + GameManager.Instance.UserID, 0);
                return 0;
            }
        }
        set
        {
            if (CheckDate("TodayHighestDistance"))
            {
                float temp = PlayerPrefs.GetFloat("TodayHighestDistance" + GameManager.Instance.UserID, 0);
                PlayerPrefs.SetFloat("TodayHighestDistance" + GameManager.Instance.UserID, Mathf.Max(temp, value));
            }
            else
            {
                PlayerPrefs.SetFloat("TodayHighestDistance" + GameManager.Instance.UserID, value);
            }
        }
    }

    /// <summary>
    /// Best single-run gold today, kept by the same max rule as TodayHighestDistance.
    /// </summary>
    private int TodayHighestGold
    {
        get
        {
            if (CheckDate("TodayHighestGold"))
            {
                return PlayerPrefs.GetInt("TodayHighestGold" + GameManager.Instance.UserID, 0);
            }
            else
            {
                PlayerPrefs.SetInt("TodayHighestGold" + GameManager.Instance.UserID, 0);
                return 0;
            }
        }
        set
        {
            if (CheckDate("TodayHighestGold"))
            {
                int temp = PlayerPrefs.GetInt("TodayHighestGold" + GameManager.Instance.UserID, 0);
                PlayerPrefs.SetInt("TodayHighestGold" + GameManager.Instance.UserID, Mathf.Max(temp, value));
            }
            else
            {
                PlayerPrefs.SetInt("TodayHighestGold" + GameManager.Instance.UserID, value);
            }
        }
    }

    /// <summary>
    /// Number of mission rewards claimed today; HasCompleteMission raises it and the completion
    /// rate divides it by todayMissionCount.
    /// </summary>
    private int TodayMissionComplete
    {
        get
        {
            if (CheckDate("TodayMissionComplete"))
            {
                return PlayerPrefs.GetInt("TodayMissionComplete" + GameManager.Instance.UserID, 0);
            }
            else
            {
                PlayerPrefs.SetInt("TodayMissionComplete" + GameManager.Instance.UserID, 0);
                return 0;
            }
        }
        set
        {
            if (CheckDate("TodayMissionComplete"))
            {
                int temp = PlayerPrefs.GetInt("TodayMissionComplete" + GameManager.Instance.UserID, 0);
                PlayerPrefs.SetInt("TodayMissionComplete" + GameManager.Instance.UserID, temp + value);
            }
            else
            {
                PlayerPrefs.SetInt("TodayMissionComplete" + GameManager.Instance.UserID, value);
            }
        }
    }

    /// <summary>
    /// The getter is private, so outside code can only add to this count; inside the class only
    /// RefreshMissionData reads it.
    /// </summary>
    public int TodayEndlessBoxCount
    {
        private get
        {
            if (CheckDate("TodayEndlessBoxCount"))
            {
                return PlayerPrefs.GetInt("TodayEndlessBoxCount" + GameManager.Instance.UserID, 0);
            }
            else
            {
                PlayerPrefs.SetInt("TodayEndlessBoxCount" + GameManager.Instance.UserID, 0);
                return 0;
            }
        }
        set
        {
            if (CheckDate("TodayEndlessBoxCount"))
            {
                int temp = PlayerPrefs.GetInt("TodayEndlessBoxCount" + GameManager.Instance.UserID, 0);
                PlayerPrefs.SetInt("TodayEndlessBoxCount" + GameManager.Instance.UserID, temp + value);
            }
            else
            {
                PlayerPrefs.SetInt("TodayEndlessBoxCount" + GameManager.Instance.UserID, value);
            }
        }
    }

    public int TodayUsePropCount
    {
        private get
        {
            if (CheckDate("TodayUsePropCount"))
            {
                return PlayerPrefs.GetInt("TodayUsePropCount" + GameManager.Instance.UserID, 0);
            }
            else
            {
                PlayerPrefs.SetInt("TodayUsePropCount" + GameManager.Instance.UserID, 0);
                return 0;
            }
        }
        set
        {
            if (CheckDate("TodayUsePropCount"))
            {
                int temp = PlayerPrefs.GetInt("TodayUsePropCount" + GameManager.Instance.UserID, 0);
                PlayerPrefs.SetInt("TodayUsePropCount" + GameManager.Instance.UserID, temp + value);
            }
            else
            {
                PlayerPrefs.SetInt("TodayUsePropCount" + GameManager.Instance.UserID, value);
            }
        }
    }

    /// <summary>
    /// Total gold spent today; missions with id 8 and 9 both read this one counter.
    /// </summary>
    public int TodayCostGold
    {
        get
        {
            if (CheckDate("TodayCostGold"))
            {
                return PlayerPrefs.GetInt("TodayCostGold" + GameManager.Instance.UserID, 0);
            }
            else
            {
                PlayerPrefs.SetInt("TodayCostGold" + GameManager.Instance.UserID, 0);
                return 0;
            }
        }
        set
        {
            if (CheckDate("TodayCostGold"))
            {
                int temp = PlayerPrefs.GetInt("TodayCostGold" + GameManager.Instance.UserID, 0);
                PlayerPrefs.SetInt("TodayCostGold" + GameManager.Instance.UserID, temp + value);
            }
            else
            {
                PlayerPrefs.SetInt("TodayCostGold" + GameManager.Instance.UserID, value);
            }
        }
    }

    public int TodayBuildingLevelUpCount
    {
        private get
        {
            if (CheckDate("TodayBuildingLevelUpCount"))
            {
                return PlayerPrefs.GetInt("TodayBuildingLevelUpCount" + GameManager.Instance.UserID, 0);
            }
            else
            {
                PlayerPrefs.SetInt("TodayBuildingLevelUpCount" + GameManager.Instance.UserID, 0);
                return 0;
            }
        }
        set
        {
            if (CheckDate("TodayBuildingLevelUpCount"))
            {
                int temp = PlayerPrefs.GetInt("TodayBuildingLevelUpCount" + GameManager.Instance.UserID, 0);
                PlayerPrefs.SetInt("TodayBuildingLevelUpCount" + GameManager.Instance.UserID, temp + value);
            }
            else
            {
                PlayerPrefs.SetInt("TodayBuildingLevelUpCount" + GameManager.Instance.UserID, value);
            }
        }
    }

    /// <summary>
    /// Whether the all-missions bonus was claimed today. The getter writes -1 on a new day and
    /// counts only positive values as claimed. The setter stores 1 for true, ignores false and
    /// checks no date stamp.
    /// </summary>
    public bool TodayMissionCompleteReward
    {
        get
        {
            if (CheckDate("TodayMissionCompleteReward"))
            {
                return PlayerPrefs.GetInt("TodayMissionCompleteReward" + GameManager.Instance.UserID, -1) > 0;
            }
            else
            {
                PlayerPrefs.SetInt("TodayMissionCompleteReward" + GameManager.Instance.UserID, -1);
                return false;
            }
        }
        set
        {
            if (value == true)
            {
                PlayerPrefs.SetInt("TodayMissionCompleteReward" + GameManager.Instance.UserID, 1);
            }
        }
    }

    /// <summary>
    /// True when a mission has reached its target with its reward unclaimed, or when today's rate
    /// is at least 1 and the bonus is unclaimed. Reading it calls GetMission, which can draw and
    /// save a new day's list.
    /// </summary>
    public bool MissionRedPoint
    {
        get
        {
            var list = GetMission();
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].curCount >= list[i].targetCount && !list[i].isRewardReceived)
                    return true;
            }

            float rate = GetTodayMissionCompleteRate();
            if (rate >= 1 && !TodayMissionCompleteReward)
            {
                return true;
            }
            return false;
        }
    }


    #region 数据管理

    private void InitMissionData()
    {
        List<MissionData> data = new List<MissionData>();
        // The asset holds a JSON array parsed by JsonHelper; if loading fails, missionList stays
        // null.
        var txt = Resources.Load("Data/MissionInfo") as TextAsset;
        if (txt == null)
        {
            MyDebug.LogYellow("Load File Error!");
            return;
        }
        data = JsonHelper.FromJson<MissionData>(txt.text);

        missionList = new List<Mission>();
        for (int i = 0; i < data.Count; i++)
        {
            Mission temp = new Mission();
            temp.id = data[i].id;
            temp.targetCount = data[i].targetCount;
            temp.description = data[i].description;
            // Rewards pair ids and counts by index and stop at the shorter list, so ids "1|2" with
            // counts "100|5|9" give (1,100) and (2,5). int.Parse throws on any non-numeric part.
            string[] ids = data[i].rewardID.Split('|');
            string[] counts = data[i].rewardCount.Split('|');
            for (int j = 0; j < Mathf.Min(ids.Length, counts.Length); j++)
            {
                Reward reward = new Reward();
                reward.id = int.Parse(ids[j]);
                reward.count = int.Parse(counts[j]);
                temp.rewardList.Add(reward);
            }
            missionList.Add(temp);
        }
    }
    #endregion

    #region 游戏逻辑
    /// <summary>
    /// Marks the stored mission with this id as claimed, saves the list and adds one to
    /// TodayMissionComplete. It reads the stored JSON directly, so today's list must already have
    /// been created by GetMission.
    /// </summary>
    public void HasCompleteMission(int id)
    {
        TodayMission missions = JsonUtility.FromJson<TodayMission>(TodayMissions);
        var mission = missions.missions.Find(x => x.id == id);
        mission.isRewardReceived = true;
        TodayMissions = JsonUtility.ToJson(missions);
        // Adds 1 rather than assigning, because the setter accumulates.
        TodayMissionComplete = 1;
    }
    //记录每日无限奔跑信息
    public void RecordEndlessData(float distance, int gold)
    {
        // Each call adds one run and this run's totals, while the two highest values keep the
        // maximum; runs of 300 and then 500 give TodayDistance 800 and TodayHighestDistance 500.
        TodayEndless = 1;
        TodayDistance = distance;
        TodayGold = gold;
        TodayHighestDistance = distance;
        TodayHighestGold = gold;
    }

    /// <summary>
    /// On the same day it rebuilds progress from the counters onto the stored list and saves it, so
    /// claimed flags persist. On a new day, or on the first call ever, it draws a fresh list. The
    /// stamp is written by this check, so only the first call of a day draws.
    /// </summary>
    public List<Mission> GetMission()
    {
        if (CheckDate("MissionStatus"))
        {
            TodayMission missions = JsonUtility.FromJson<TodayMission>(TodayMissions);
            Debug.Log("TodayMissions=>" + TodayMissions);
            RefreshMissionData(missions.missions);
            TodayMissions = JsonUtility.ToJson(missions);
            return missions.missions;
        }
        else
        {
            return GetRandomMission();
        }
    }

    /// <summary>
    /// 3 claimed rewards out of 4 missions gives 0.75.
    /// </summary>
    public float GetTodayMissionCompleteRate()
    {
        return (float)TodayMissionComplete / (float)todayMissionCount;
    }

    /// <summary>
    /// Returns the rewards of the last definition. Daily draws use the integer Random.Range with an
    /// exclusive max of Count - 1, so this entry is never part of a daily list.
    /// </summary>
    public List<Reward> GetFinalMissionRewards()
    {
        return missionList[missionList.Count - 1].rewardList;
    }

    /// <summary>
    /// Reads the stored JSON as it is; curCount reflects the last GetMission save and is not
    /// recomputed here.
    /// </summary>
    public List<Mission> GetAllMissionComplete()
    {
        TodayMission missions = JsonUtility.FromJson<TodayMission>(TodayMissions);
        var completeList = new List<Mission>();
        for (int i = 0; i < missions.missions.Count; i++)
        {
            if (missions.missions[i].curCount >= missions.missions[i].targetCount && !missions.missions[i].isRewardReceived)
            {
                completeList.Add(missions.missions[i]);
            }
        }
        return completeList;
    }
    #endregion

    #region 数据逻辑
    /// <summary>
    /// Sets curCount from the counter that matches each mission id, capped at targetCount:
    /// TodayDistance 1234.7 with target 1000 gives (int)1234, then 1000. Ids 8 and 9 share
    /// TodayCostGold, and other ids keep their stored curCount. Reading each counter also runs its
    /// day check.
    /// </summary>
    private void RefreshMissionData(List<Mission> missions)
    {
        if (missions != null)
        {
            for (int i = 0; i < missions.Count; i++)
            {
                switch (missions[i].id)
                {
                    case 0:
                        missions[i].curCount = Mathf.Min(TodayEndless, missions[i].targetCount);
                        break;
                    case 1:
                        missions[i].curCount = Mathf.Min((int)TodayDistance, missions[i].targetCount);
                        break;
                    case 2:
                        missions[i].curCount = Mathf.Min(TodayGold, missions[i].targetCount);
                        break;
                    case 3:
                        missions[i].curCount = Mathf.Min((int)TodayHighestDistance, missions[i].targetCount);
                        break;
                    case 4:
                        missions[i].curCount = Mathf.Min(TodayHighestGold, missions[i].targetCount);
                        break;
                    case 5:
                        missions[i].curCount = Mathf.Min(TodayEndlessBoxCount, missions[i].targetCount);
                        break;
                    case 6:
                        missions[i].curCount = Mathf.Min(TodayBuildingLevelUpCount, missions[i].targetCount);
                        break;
                    case 7:
                        missions[i].curCount = Mathf.Min(TodayUsePropCount, missions[i].targetCount);
                        break;
                    case 8://消耗金币计数
                    case 9:
                        missions[i].curCount = Mathf.Min(TodayCostGold, missions[i].targetCount);
                        break;
                }
            }
        }
    }

    //生成随机任务
    private List<Mission> GetRandomMission()
    {
        // Copies the list so picked entries can be removed without changing missionList; the
        // elements are still the same Mission objects.
        var tempList = new List<Mission>(missionList);

        List<Mission> newMissionList = new List<Mission>();
        int rd = 0;
        int buildingLevelCount = GetCurBuildingLevel();
        // Draws without repeats until todayMissionCount missions are chosen.
        while (newMissionList.Count < todayMissionCount)
        {
            // The integer Random.Range excludes the max, so indices run from 0 to Count - 2.
            rd = UnityEngine.Random.Range(0, tempList.Count - 1);
            // Once building levels total 40 or more, the upgrade mission is skipped but left in
            // tempList, so the loop simply draws again.
            if (tempList[rd].id == 6 && buildingLevelCount >= 40)//建筑升级等级加成
            {
            }
            else
            {
                newMissionList.Add(tempList[rd]);
                tempList.RemoveAt(rd);
            }
        }

        TodayMission temp = new TodayMission(newMissionList);
        // This saved JSON is what GetMission and the other readers use for the rest of the day.
        TodayMissions = JsonUtility.ToJson(temp);
        return newMissionList;
    }

    //建筑总等级
    private int GetCurBuildingLevel()
    {
        // Sums every fun and food building level reported by GameManager, for the 40-level gate in
        // GetRandomMission.
        var funBuilding = GameManager.Instance.GetFunBuildingAllLevel();
        var foodBuilding = GameManager.Instance.GetFoodBuildingAllLevel();
        int buildingLevelCount = 0;
        for (int i = 0; i < funBuilding.Count; i++)
        {
            buildingLevelCount = buildingLevelCount + funBuilding[i];
        }
        for (int i = 0; i < foodBuilding.Count; i++)
        {
            buildingLevelCount = buildingLevelCount + foodBuilding[i];
        }
        return buildingLevelCount;
    }
    #endregion

    #region 帮助函数

    //检查每天的时间
    private bool CheckDate(string name)
    {
        // Compares today's date as yyyyMMdd with the stamp stored for this name and user. On a
        // mismatch it stores today's date and returns false, so only the first call for a name on
        // a new day returns false, and that is when callers reset their value.
        string str = GameManager.Instance.GetTime(false).ToString("yyyyMMdd");
        if (str == PlayerPrefs.GetString("CheckDate_" + name + GameManager.Instance.UserID, string.Empty))
        {
            return true;
        }
        PlayerPrefs.SetString("CheckDate_" + name + GameManager.Instance.UserID, str);
        return false;
    }
    #endregion
}

/// <summary>
/// Serializable so JsonUtility can store it inside TodayMission; curCount and isRewardReceived are
/// the fields that change during a day.
/// </summary>
[Serializable]
public class Mission
{
    public int id;
    public int curCount;//当前完成量
    public int targetCount;//目标量
    public bool isRewardReceived;//奖励是否领取
    public string description;
    public List<Reward> rewardList;//奖励
    public Mission()
    {
        rewardList = new List<Reward>();
    }
};
