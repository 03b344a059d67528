/*
 * Tracks daily sign-in rewards. The reward table comes from the Resources asset Data/WelfareInfo,
 * and the sign-in count and dates sit in PlayerPrefs keys suffixed with the user id. The table is
 * shown in rounds of seven entries, and GetReward records the date, raises the count and returns
 * the matching entry. On the day a round completes, CheckSevenCountDate keeps the finished round
 * on screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Welfare
{
    public int id;
    public int rewardID;
    public int rewardCount;
}

public class WelfareController
{
    private static WelfareController instance = null;
    private List<Welfare> welfareList;

    private int welfareRound = 7;

    private WelfareController()
    {
        InitWelfareData();
    }

    public static WelfareController Instance
    {
        get
        {
            return instance ?? (instance = new WelfareController());
        }
    }

    /// <summary>
    /// 签到天数
    /// </summary>
    private int SignInDayCount
    {
        get
        {
            return PlayerPrefs.GetInt("SignInDayCount" + GameManager.Instance.UserID, 0);
        }
        // When the new count is a multiple of seven, today's date is stored so CheckSevenCountDate
        // can recognise the completion day.
        set
        {
            PlayerPrefs.SetInt("SignInDayCount" + GameManager.Instance.UserID, value);

            if (value % welfareRound == 0)
            {
                SevenCountDate = GameManager.Instance.GetTime(false).ToString("yyyyMMdd");
            }
        }
    }

    private string SevenCountDate
    {
        get
        {
            return PlayerPrefs.GetString("SevenCountDate" + GameManager.Instance.UserID, System.String.Empty);
        }
        set
        {
            PlayerPrefs.SetString("SevenCountDate" + GameManager.Instance.UserID, value);
        }
    }

    private bool CheckSevenCountDate
    {
        get
        {
            if (SignInDayCount % welfareRound == 0)
            {
                string nowDate = GameManager.Instance.GetTime(false).ToString("yyyyMMdd");
                if (nowDate == SevenCountDate)
                {
                    return true;
                }
            }

            return false;
        }
    }


    private string LatestSignInDate
    {
        get
        {
            return PlayerPrefs.GetString("LastestSignInDate" + GameManager.Instance.UserID, System.String.Empty);
        }
        set
        {
            PlayerPrefs.SetString("LastestSignInDate" + GameManager.Instance.UserID, value);
        }
    }

    private void InitWelfareData()
    {
        TextAsset ta = Resources.Load("Data/WelfareInfo") as TextAsset;

        if (ta == null)
        {
            MyDebug.LogYellow("Load File Error!");
            // After a failed load welfareList stays null, and the methods below that read it then
            // throw.
            return;
        }

        welfareList = JsonHelper.FromJson<Welfare>(ta.text);
    }

    /// <summary>
    /// 获得本周福利列表
    /// </summary>
    /// <returns></returns>
    public List<Welfare> GetWelfare()
    {
        // With 14 entries, count 9 gives round 1 and entries 7 to 13. Count 7 on its completion
        // day is read as 6, so the first round stays shown. GetRange needs the table length to be
        // a multiple of seven.
        int count = CheckSevenCountDate ? 1 : 0;
        int temp = (SignInDayCount - count) % welfareList.Count;
        int round = temp / welfareRound;
       
        return welfareList.GetRange(round * welfareRound, welfareRound);
    }

    /// <summary>
    /// 某天是否领取
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public bool IsSignIn(int id)
    {
        int count = CheckSevenCountDate ? 1 : 0;
        // On a completion day the subtraction and the added 1 keep the full round, e.g. count 7
        // gives 7, so positions 0 to 6 count as signed.
        int temp = (SignInDayCount - count) % welfareList.Count + count;
        return temp > id;
    }

    /// <summary>
    /// 某天签到天数
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public int SignInDay(int id)
    {
        int count = CheckSevenCountDate ? 1 : 0;
        // With 14 entries and count 20 the round is 1, so position id maps to day 14 + id.
        int round = (SignInDayCount - count) / welfareList.Count;
        return round * welfareList.Count + id;
    }


    /// <summary>
    /// 是否可以签到
    /// </summary>
    /// <returns></returns>
    public bool CanSignIn(string date)
    {
        // Compares strings exactly, so callers must pass dates in one fixed format.
        return date != LatestSignInDate;
    }

    /// <summary>
    /// 领取签到奖励
    /// </summary>
    /// <param name="date"></param>
    /// <returns></returns>
    public Reward GetReward(string date)
    {
        LatestSignInDate = date;
        SignInDayCount++;

        // Turns the count into a 1-based table position. With 14 entries, count 14 gives 0, which
        // becomes 14 and selects entry 13; count 15 wraps to entry 0. An empty table throws on the
        // modulo.
        int temp = SignInDayCount % welfareList.Count;
        if (temp == 0)
        {
            temp = welfareList.Count;
        }

        return new Reward { id = welfareList[temp - 1].rewardID, count = welfareList[temp - 1].rewardCount };
    }
}
