/*
 * Keeps the player's save state in one UserInfo object, which is parsed from JSON, mirrored to
 * PlayerPrefs under "data_" plus the user id, and posted to the save endpoint. InitUserData must
 * run before the accessors, since they dereference userInfo. Most setters change one field and
 * then call GameManager.Instance.SaveRecord(null); PostRequest raises checkID and writes the local
 * copy before the network one. Per-index counters live in lists that grow with zeros on first
 * access, so any non-negative index can be read or added to. A checkID of 0 marks older data and
 * triggers a one-time copy of global PlayerPrefs keys to per-user keys.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using DorviRix;
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;

/// <summary>
/// Ordered by equipID, which SetEquipUnlock relies on when it sorts the list; any instance sorts
/// after null.
/// </summary>
[Serializable]
public class CurEquipInfo : IComparable<CurEquipInfo>
{
    public int equipID;     //装备ID
    public int curSkillLevel;   //当前技能等级
    public int curSuitLevel;    //当前套装等级
    public bool unlock;     //是否解锁
    public bool isEquip;    //是否装备

    public int CompareTo(CurEquipInfo info)
    {
        if (info == null)
        {
            return 1;
        }
        return this.equipID.CompareTo(info.equipID);
    }
}

/// <summary>
/// Ordered by id for SetPetUnlock's sort. The constructor gives five skill slots, so SetCurPetLevel
/// takes skill ids 0 to 4.
/// </summary>
[Serializable]
public class CurPetInfo: IComparable<CurPetInfo>
{
    public int id;     //宠物ID   
    public bool unlock;     //是否解锁
    public int[] curSkillLevelList; // 当前宠物技能等级

    public CurPetInfo()
    {
        curSkillLevelList = new int[5];
    }

    public int CompareTo(CurPetInfo info)
    {
        if (info == null)
        {
            return 1;
        }
        return this.id.CompareTo(info.id);
    }
}

public class UserController
{
    private const string saveURL = "http://api.runner.example/runner/save.php";
    /// <summary>
    /// Serialized whole with JsonUtility, so field names are the JSON keys of both the local and
    /// the server copy.
    /// </summary>
    [Serializable]
    public class UserInfo
    {
        /// <summary>
        /// A value of 0 after parsing means the stored JSON had no checkID or a zero one, which
        /// InitUserData treats as pre-migration data. New players start at 1, and every PostRequest
        /// adds 1.
        /// </summary>
        public uint checkID;   //判断更新  

        public int totalGold;
        public int totalDiamond;
        public int totalBrick;
        public int highestScore;    //最高分数
        public int scoreCoefficient; //距离系数
        public int goldCoefficient;

        /// <summary>
        /// The month card accessors treat fewer than three entries as unset.
        /// </summary>
        public List<int> monthCardBuyTime;         //购买时间
        public List<int> monthCardReceiveTime;    //上次领取时间
        public List<int> totalSkillClip;    //拥有的技能碎片
        public List<int> totalPetClip;    //拥有的宠物碎片      
        public List<int> totalPropsCount;     //拥有的道具数量
        public List<int> funBuildingCurLevel;    //娱乐建筑等级
        public List<int> foodBuildingCurLevel;
        public List<CurEquipInfo> curEquipData;
        public List<CurPetInfo> curPetData;
    }

    private static UserController instance = null;

    private static Action<string> hv;

    public UserInfo userInfo;

    #region 

    /// <summary>
    /// Global keys from older saves; UpdatePrefsData copies each to the same name with the user id
    /// appended.
    /// </summary>
    private string[] updatePrefsKeys = new string[] { "TodayMissions", "TodayEndless", "TodayDistance",
        "TodayGold", "TodayHighestDistance","TodayHighestGold", "TodayMissionComplete", "TodayEndlessBoxCount",
        "TodayUsePropCount","TodayCostGold", "TodayBuildingLevelUpCount","TodayMissionCompleteReward","MainAdsRewardCount",
        "SignInDayCount","LastestSignInDate",
        "PlayerFreeBox", "PlayerEndlessBoxList", "FastEndlessBoxCount",
    };
    /// <summary>
    /// Prefix of a second key family, "CheckDate_" plus a name above; these are copied the same way
    /// but not deleted.
    /// </summary>
    private string updateMark = "CheckDate_";
    #endregion

    private UserController()
    {

    }

    public static UserController Instance
    {
        get
        {
            // Created on first access; the private constructor keeps this the only way to get an
            // instance.
            return instance ?? (instance = new UserController());
        }
    }

    /// <summary>
    /// There are three paths. Empty data creates a new player; JSON with checkID 0 is migrated
    /// once; any other JSON is used as is. Each path ends in CheckLocalData, which re-parses data
    /// and stores it locally.
    /// </summary>
    public void InitUserData(string data)
    {
        if (string.IsNullOrEmpty(data))
        {
            //本地空的 服务器数据无法获取 新玩家
            userInfo = new UserInfo();
            userInfo.checkID = 1;
            // needSave false skips SaveRecord on each call, so the starting set is saved once
            // below.
            SetEquipUnlock(100, false);
            SetEquipUnlock(200, false);
            SetEquipUnlock(300, false);
            SetEquipUnlock(400, false);
            SetEquipUnlock(500, false);
            SetEquipUnlock(600, false);

            // Each id has a different hundreds digit, so no call unequips another: 300/100 = 3
            // matches only items 300 to 399.
            SetEquipOn(100, false);
            SetEquipOn(200, false);
            SetEquipOn(300, false);
            SetEquipOn(400, false);
            SetEquipOn(500, false);
            SetEquipOn(600, false);
            // The first call grows the empty list to five zeros (indices 0 to 4). Each call adds 1
            // to index 4, so a new player starts with level 5 there and 0 elsewhere.
            SetFunBuildingCurLevel(4, false);
            SetFunBuildingCurLevel(4, false);
            SetFunBuildingCurLevel(4, false);
            SetFunBuildingCurLevel(4, false);
            SetFunBuildingCurLevel(4, false);
            Debug.Log("第一次登录 本地实例化");
            // Serialized here so that the final CheckLocalData stores the new player's state
            // locally.
            data = JsonUtility.ToJson(userInfo);

            GameManager.Instance.SaveRecord(null);
        }
        else
        {
            userInfo = JsonUtility.FromJson<UserInfo>(data);

            //旧账号更新新版本
            if (userInfo.checkID == 0)
            {
                Debug.Log("老版本 旧用户登录  网络数据和 本地数据同时同步 ");
                // Setting 1 before saving makes this migration run only once for the stored data.
                userInfo.checkID = 1;
                data = JsonUtility.ToJson(userInfo);

                SaveLocalData(data);

                GameManager.Instance.SaveRecord(null);

                // Runs after the migrated data is saved and moves global PlayerPrefs entries to
                // per-user keys.
                UpdatePrefsData();
            }
        }

   
        // Replaces userInfo with a fresh parse of data on every path. References taken to the
        // earlier object, including its lists, then no longer affect the saved state.
        userInfo = CheckLocalData(data);
    }

    //老账号缓存同步
    private void UpdatePrefsData()
    {
        Debug.Log("旧账号登录新版 同步本地 PlayerPrefs");
        string userID = GameManager.Instance.UserID;
        for (int i = 0; i < updatePrefsKeys.Length; i++)
        {
            // A PlayerPrefs entry holds one type, and reads of the other types return their
            // defaults, so the three checks copy only the stored value. A value of 0 or empty is
            // not copied, yet the old key is still deleted.
            if (PlayerPrefs.HasKey(updatePrefsKeys[i]))
            {
                if (PlayerPrefs.GetFloat(updatePrefsKeys[i]) != 0)
                {
                    Debug.Log("GetFloat有值====>" + PlayerPrefs.GetFloat(updatePrefsKeys[i]));
                    PlayerPrefs.SetFloat(updatePrefsKeys[i] + userID, PlayerPrefs.GetFloat(updatePrefsKeys[i]));
                }
                if (!string.IsNullOrEmpty(PlayerPrefs.GetString(updatePrefsKeys[i])))
                {
                    Debug.Log("GetString有值=======>" + PlayerPrefs.GetString(updatePrefsKeys[i]));
                    PlayerPrefs.SetString(updatePrefsKeys[i] + userID, PlayerPrefs.GetString(updatePrefsKeys[i]));
                }
                if (PlayerPrefs.GetInt(updatePrefsKeys[i]) != 0)
                {
                    Debug.Log("GetInt有值========>" + PlayerPrefs.GetInt(updatePrefsKeys[i]));
                    PlayerPrefs.SetInt(updatePrefsKeys[i] + userID, PlayerPrefs.GetInt(updatePrefsKeys[i]));
                }
                // Deleting the global key keeps a later run from copying it again.
                PlayerPrefs.DeleteKey(updatePrefsKeys[i]);
            }

            if (PlayerPrefs.HasKey(updateMark + updatePrefsKeys[i]) && !string.IsNullOrEmpty(PlayerPrefs.GetString(updateMark + updatePrefsKeys[i])))
            {
                Debug.Log(updateMark + "有值========>" + PlayerPrefs.GetString(updateMark + updatePrefsKeys[i]));
                PlayerPrefs.SetString(updateMark + updatePrefsKeys[i] + userID, PlayerPrefs.GetString(updateMark + updatePrefsKeys[i]));
            }
        }
    }

    /// <summary>
    /// 网络上传数据
    /// </summary>
    /// <param name="result"></param>
    public void SaveUserRecord(Action result)
    {
        PostRequest();
    }

    /// <summary>
    /// checkID is raised before serializing, so both copies carry the new value, e.g. 4 becomes 5.
    /// The local write comes first and stays even if the network save fails.
    /// </summary>
    public void PostRequest()
    {
        userInfo.checkID++;
        string data = JsonUtility.ToJson(userInfo);

        SaveLocalData(data);

        SaveNetData(data);

    }

    private void SaveNetData(string data)
    {
        WWWForm form = new WWWForm();
        // pwd is a lowercase MD5 hex digest of a fixed prefix plus the user id; GetMD5 returns
        // null for an empty id.
        string md5 = GetMD5(GameManager.Instance.UserID);
        form.AddField("uid", GameManager.Instance.UserID);
        form.AddField("pwd", md5);
        form.AddField("data", data);

        // Passing 10 selects the Post overload with a timeout in seconds. Success hides the
        // save-fail notice and any failure shows it; the error code is not inspected.
        HttpManager.Post<string>(saveURL, form, (str) =>
        {
            Debug.Log("网络数据存储成功");
            GameManager.Instance.ShowSaveFailWrapper(false);
        }, (int errcode, string errData) =>
        {
            {
                GameManager.Instance.ShowSaveFailWrapper(true);
            }
        }, 10);
    }

    private void SaveLocalData(string data)
    {
        Debug.Log("............................SaveLocalData");
        // One local copy per user id; each later save overwrites it.
        PlayerPrefs.SetString("data_" + GameManager.Instance.UserID, data);
    }

    /// <summary>
    /// 本地数据存储
    /// </summary>
    /// <param name="networkData"></param>
    /// <returns></returns>
    private UserInfo CheckLocalData(string networkData)
    {
        // The JSON is saved unchanged, while the returned object is a new parse of it.
        Debug.Log("networkData====>" + networkData);
        var netUserInfo = JsonUtility.FromJson<UserInfo>(networkData);

        SaveLocalData(networkData);

        return netUserInfo;
    }

    /// <summary>
    /// BitConverter gives a form like "0A-1B-…", which becomes "0a1b…": 32 hex characters for the
    /// 16-byte MD5. Encoding.Default depends on the platform, so ids with non-ASCII characters can
    /// produce different bytes on different machines.
    /// </summary>
    private string GetMD5(string userID)
    {
        if (string.IsNullOrEmpty(userID))
        {
            return null;
        }

        MD5 md5 = new MD5CryptoServiceProvider();
        byte[] fromData = Encoding.Default.GetBytes("YOUR_SALT_HERE" + userID);
        byte[] targetData = md5.ComputeHash(fromData);
        string byte2String = BitConverter.ToString(targetData).Replace("-", string.Empty);

        byte2String = byte2String.ToLower();
        return byte2String;
    }

    /// <summary>
    /// Each assignment persists at once through SaveRecord, so += in a loop saves on every step.
    /// </summary>
    public int TotalGold
    {
        get
        {
            return userInfo.totalGold;
        }
        set
        {
            userInfo.totalGold = value;
            GameManager.Instance.SaveRecord(null);
        }
    }

    public int TotalDiamond
    {
        get
        {
            return userInfo.totalDiamond;
        }
        set
        {
            userInfo.totalDiamond = value;
            GameManager.Instance.SaveRecord(null);
        }
    }
    public int TotalBrick
    {
        get
        {
            return userInfo.totalBrick;
        }
        set
        {
            userInfo.totalBrick = value;
            GameManager.Instance.SaveRecord(null);
        }
    }

    /// <summary>
    /// Fewer than three entries reads as null, and a setter value with fewer than three is ignored
    /// without saving.
    /// </summary>
    public List<int> MonthCardReceiveTime
    {
        get
        {
            var list = userInfo.monthCardReceiveTime;
            if (list == null || list.Count < 3)
            {
                return null;
            }
            return list;
        }
        set
        {
            if (value == null || value.Count < 3)
            {
                return;
            }

            userInfo.monthCardReceiveTime = value;

            GameManager.Instance.SaveRecord(null);
        }
    }

    public List<int> MonthCardBuyTime
    {
        get
        {
            var list = userInfo.monthCardBuyTime;
            if ((list == null) || (list.Count < 3))
            {
                return null;
            }
            return list;
        }
        set
        {
            if (value == null || value.Count < 3)
            {
                return;
            }

            userInfo.monthCardBuyTime = value;

            GameManager.Instance.SaveRecord(null);
        }
    }

    /// <summary>
    /// Pads with zeros so that id is a valid index. For example, Count 2 and id 4 run the loop from
    /// 1 to 3, adding three zeros for Count 5. A negative id skips the padding and throws on the
    /// index.
    /// </summary>
    public int GetTotalSkillClip(int id)
    {
        if (userInfo.totalSkillClip == null)
        {
            userInfo.totalSkillClip = new List<int>();
        }

        if (userInfo.totalSkillClip.Count - 1 < id)
        {
            for (int i = userInfo.totalSkillClip.Count - 1; i < id; ++i)
            {
                userInfo.totalSkillClip.Add(0);
            }
        }

        return userInfo.totalSkillClip[id];
    }

    /// <summary>
    /// Same padding as GetTotalSkillClip, applied to pet clips.
    /// </summary>
    public int GetTotalPetClip(int id)
    {
        if (userInfo.totalPetClip == null)
        {
            userInfo.totalPetClip = new List<int>();
        }

        if (userInfo.totalPetClip.Count - 1 < id)
        {
            for (int i = userInfo.totalPetClip.Count - 1; i < id; ++i)
            {
                userInfo.totalPetClip.Add(0);
            }
        }

        return userInfo.totalPetClip[id];
    }

    public int GetTotalPropCount(int id)
    {
        if (userInfo.totalPropsCount == null)
        {
            userInfo.totalPropsCount = new List<int>();
        }

        if (userInfo.totalPropsCount.Count - 1 < id)
        {
            for (int i = userInfo.totalPropsCount.Count - 1; i < id; ++i)
            {
                userInfo.totalPropsCount.Add(0);
            }
        }

        return userInfo.totalPropsCount[id];
    }

    public int GetFunBuildingCurLevel(int id)
    {
        if (userInfo.funBuildingCurLevel == null)
        {
            userInfo.funBuildingCurLevel = new List<int>();
        }

        if (userInfo.funBuildingCurLevel.Count - 1 < id)
        {
            for (int i = userInfo.funBuildingCurLevel.Count - 1; i < id; ++i)
            {
                userInfo.funBuildingCurLevel.Add(0);
            }
        }

        return userInfo.funBuildingCurLevel[id];
    }

    /// <summary>
    /// Returns the live list, so edits through it change userInfo without a SaveRecord call.
    /// </summary>
    public List<int> GetFunBuildingAllLevel()
    {
        if (userInfo.funBuildingCurLevel == null)
        {
            userInfo.funBuildingCurLevel = new List<int>();
        }
        return userInfo.funBuildingCurLevel;      
    }

    public int GetFoodBuildingCurLevel(int id)
    {
        if (userInfo.foodBuildingCurLevel == null)
        {
            userInfo.foodBuildingCurLevel = new List<int>();
        }

        if (userInfo.foodBuildingCurLevel.Count - 1 < id)
        {
            for (int i = userInfo.foodBuildingCurLevel.Count - 1; i < id; ++i)
            {
                userInfo.foodBuildingCurLevel.Add(0);
            }
        }

        return userInfo.foodBuildingCurLevel[id];
    }

    public List<int> GetFoodBuildingAllLevel()
    {
        if (userInfo.foodBuildingCurLevel == null)
        {
            userInfo.foodBuildingCurLevel = new List<int>();
        }
        return userInfo.foodBuildingCurLevel;
    }

    /// <summary>
    /// Adds value to the stored count rather than replacing it, so a negative value spends clips.
    /// It pads the list like GetTotalSkillClip.
    /// </summary>
    public void SetTotalSkillClip(int id, int value)
    {
        if (userInfo.totalSkillClip == null)
        {
            userInfo.totalSkillClip = new List<int>();
        }

        if (userInfo.totalSkillClip.Count - 1 < id)
        {
            for (int i = userInfo.totalSkillClip.Count - 1; i < id; ++i)
            {
                userInfo.totalSkillClip.Add(0);
            }
        }
        userInfo.totalSkillClip[id] += value;

        GameManager.Instance.SaveRecord(null);
    }

    public void SetTotalPetClip(int id, int value)
    {
        if (userInfo.totalPetClip == null)
        {
            userInfo.totalPetClip = new List<int>();
        }

        if (userInfo.totalPetClip.Count - 1 < id)
        {
            for (int i = userInfo.totalPetClip.Count - 1; i < id; ++i)
            {
                userInfo.totalPetClip.Add(0);
            }
        }
        userInfo.totalPetClip[id] += value;

        GameManager.Instance.SaveRecord(null);
    }

    public void SetTotalPropCount(int id, int value)
    {
        if (userInfo.totalPropsCount == null)
        {
            userInfo.totalPropsCount = new List<int>();
        }

        if (userInfo.totalPropsCount.Count - 1 < id)
        {
            for (int i = userInfo.totalPropsCount.Count - 1; i < id; ++i)
            {
                userInfo.totalPropsCount.Add(0);
            }
        }
        userInfo.totalPropsCount[id] += value;

        GameManager.Instance.SaveRecord(null);
    }

    /// <summary>
    /// Each call raises the level at id by exactly 1.
    /// </summary>
    public void SetFunBuildingCurLevel(int id, bool needSave = true)
    {
        if (userInfo.funBuildingCurLevel == null)
        {
            userInfo.funBuildingCurLevel = new List<int>();
        }

        if (userInfo.funBuildingCurLevel.Count - 1 < id)
        {
            for (int i = userInfo.funBuildingCurLevel.Count - 1; i < id; ++i)
            {
                userInfo.funBuildingCurLevel.Add(0);
            }
        }
        userInfo.funBuildingCurLevel[id] += 1;

        if (needSave)
        {
            GameManager.Instance.SaveRecord(null);
        }
    }

    public void SetFoodBuildingCurLevel(int id)
    {
        if (userInfo.foodBuildingCurLevel == null)
        {
            userInfo.foodBuildingCurLevel = new List<int>();
        }

        if (userInfo.foodBuildingCurLevel.Count - 1 < id)
        {
            for (int i = userInfo.foodBuildingCurLevel.Count - 1; i < id; ++i)
            {
                userInfo.foodBuildingCurLevel.Add(0);
            }
        }
        userInfo.foodBuildingCurLevel[id] += 1;

        GameManager.Instance.SaveRecord(null);
    }

    /// <summary>
    /// Only a higher value is stored, and unlike the other setters this one does not call
    /// SaveRecord.
    /// </summary>
    public int HighestScore
    {
        set
        {
            if (userInfo.highestScore >= value)
            {
                return;
            }
            userInfo.highestScore = value;
        }
        get
        {
            return userInfo.highestScore;
        }
    }

    public int ScoreCoefficient
    {
        set
        {
            userInfo.scoreCoefficient = value;

            GameManager.Instance.SaveRecord(null);
        }

        get
        {
            return userInfo.scoreCoefficient;
        }
    }

    public int GoldCoefficient
    {
        set
        {
            userInfo.goldCoefficient = value;
            GameManager.Instance.SaveRecord(null);
        }

        get
        {
            return userInfo.goldCoefficient;
        }
    }


    /// <summary>
    /// Returns the live list, not a copy.
    /// </summary>
    public List<CurEquipInfo> GetAllCurEquipInfo()
    {
        return userInfo.curEquipData;
    }

    public List<CurPetInfo> GetAllCurPetInfo()
    {
        return userInfo.curPetData;
    }

    /// <summary>
    /// An unknown id only logs; isSkill picks which of the two levels is set.
    /// </summary>
    public void SetCurEquipLevel(int id, int level, bool isSkill)
    {
        var curInfo = userInfo.curEquipData.Find(x => x.equipID == id);

        if (curInfo == null)
        {
            MyDebug.LogYellow("Can Not Find EquipInfo!");
            return;
        }

        if (isSkill)
        {
            curInfo.curSkillLevel = level;
        }
        else
        {
            curInfo.curSuitLevel = level;
        }

        GameManager.Instance.SaveRecord(null);
    }

    /// <summary>
    /// skillId indexes curSkillLevelList, which has five slots when the pet was built by the
    /// constructor.
    /// </summary>
    public void SetCurPetLevel(int id, int skillId, int level)
    {
        var curInfo = userInfo.curPetData.Find(i => i.id == id);
        if (curInfo != null)
        {
            curInfo.curSkillLevelList[skillId] = level;
            GameManager.Instance.SaveRecord(null);
        }
        else
        {
            Debug.LogWarning("..........................pet info not exist!");
        }
    }

    /// <summary>
    /// Always appends a new entry, so unlocking an id twice leaves two entries; Sort then restores
    /// equipID order.
    /// </summary>
    public void SetEquipUnlock(int id, bool needSave = true)
    {       
        if (userInfo.curEquipData == null)
        {
            userInfo.curEquipData = new List<CurEquipInfo>();
        }

        CurEquipInfo info = new CurEquipInfo();
        info.equipID = id;
        info.unlock = true;
        userInfo.curEquipData.Add(info);
        userInfo.curEquipData.Sort();

        if (needSave)
        {
            GameManager.Instance.SaveRecord(null);
        }
    }

    /// <summary>
    /// id / 100 names the slot, so equipping 203 first unequips the first equipped item from 200 to
    /// 299. The id itself must already be in curEquipData, or the assignment below throws.
    /// </summary>
    public void SetEquipOn(int id, bool needSave = true)
    {
        var equipInfo = userInfo.curEquipData.Find(x => x.isEquip == true && x.equipID / 100 == id / 100);
        if (equipInfo != null)
        {
            equipInfo.isEquip = false;
        }

        var curInfo = userInfo.curEquipData.Find(x => x.equipID == id);
        curInfo.isEquip = true;

        if (needSave)
        {
            GameManager.Instance.SaveRecord(null);
        }
    }

    /// <summary>
    /// Spends price clips of the same pet by adding -price. SetTotalPetClip saves too, so two
    /// SaveRecord calls run.
    /// </summary>
    public void SetPetUnlock(int id, int price)
    {
        if (userInfo.curPetData == null)
        {
            userInfo.curPetData = new List<CurPetInfo>();
        }

        CurPetInfo info = new CurPetInfo
        {
            id = id,
            unlock = true
        };
        userInfo.curPetData.Add(info);
        userInfo.curPetData.Sort();

        SetTotalPetClip(id, -price);

        GameManager.Instance.SaveRecord(null);
    }



    /// <summary>
    /// Maps a reward id to a store. Ids 100 to 111 add pet clips at index id - 100, so 105 with
    /// count 3 adds 3 to index 5. Ids 0 to 2 add gold, diamonds or bricks through GameManager; 3 to
    /// 7 add skill clips 0 to 4; 8 to 11 add props 0 to 3. Anything else does nothing.
    /// </summary>
    public void GetReward(int id, int count)
    {
        //pet clip
        if (id >= 100 && id <= 111)
        {
            Debug.Log("...............pet clip:" + id + ":" + count);
            SetTotalPetClip(id - 100, count);
            return;
        }

        switch (id)
        {
            case 0:
                GameManager.Instance.TotalGold += count;
                break;
            case 1:
                GameManager.Instance.TotalDiamond += count;
                break;
            case 2:
                GameManager.Instance.TotalBrick += count;
                break;
            case 3:
            case 4:
            case 5:
            case 6:
            case 7:
                SetTotalSkillClip(id - 3, count);
                break; 
            case 8:
            case 9:
            case 10:
            case 11:
                SetTotalPropCount(id - 8, count);
                break;
            case 12:
                break;
            default:
                break;
        }
    }
}
