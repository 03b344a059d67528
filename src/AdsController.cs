/*
 * A lazily created singleton for rewarded video ads. On construction it loads weighted reward
 * entries from the Data/AdsRewardInfo resource and sums their weights; GetMainAdsReward draws an
 * entry by weight and then a count in its range. MainAdsRewardCount keeps a per-user daily count
 * in PlayerPrefs. ShowAd passes the caller's callback to the ad only when the placement is ready.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

public class AdsController
{
    private AdsController()
    {
        InitAdsRewardData();
    }

    private static AdsController instance = null;

    public static AdsController Instance
    {
        get {
            return instance ?? (instance = new AdsController());
        }
    }

    /// <summary>
    /// Both accessors call CheckDate first, which records today as a side effect; on the first
    /// access of a new day the getter stores and returns 0.
    /// </summary>
    public int MainAdsRewardCount {
        get {
            if (CheckDate("MainAdsRewardCount")) {
                return PlayerPrefs.GetInt("MainAdsRewardCount" + GameManager.Instance.UserID, 0);
            }
            else {
                PlayerPrefs.SetInt("MainAdsRewardCount" + GameManager.Instance.UserID, 0);
                return 0;
            }
        }
        // On the same day the assigned value is added to the stored count; on a new day it becomes
        // the count.
        set {
            if (CheckDate("MainAdsRewardCount")) {
                int totalValue = PlayerPrefs.GetInt("MainAdsRewardCount" + GameManager.Instance.UserID, 0);
                Debug.Log("totalValue===>" + totalValue);
                PlayerPrefs.SetInt("MainAdsRewardCount" + GameManager.Instance.UserID, totalValue + value);
            }
            else {
                PlayerPrefs.SetInt("MainAdsRewardCount" + GameManager.Instance.UserID, value);
            }
        }
    }

    private float totalWeight = 0;
    private const string placementId = "rewardedVideo";
    private List<AdsReward> adsRewardList;

    private void InitAdsRewardData() {
        TextAsset txt = Resources.Load("Data/AdsRewardInfo") as TextAsset;
        if (txt == null) {
            MyDebug.LogYellow("Load File Error!");
            return;
        }
        adsRewardList = JsonHelper.FromJson<AdsReward>(txt.text);
        for (int i = 0; i < adsRewardList.Count; i++) {
            totalWeight += adsRewardList[i].weight;
        }
    }

    public Reward GetMainAdsReward() {
        AdsReward ads = GetRandomAdsReward();
        // The + 1 lets rewardMaxCount itself be drawn, since the int overload of Random.Range
        // excludes its maximum.
        return new Reward {id = ads.rewardID, count = UnityEngine.Random.Range(ads.rewardMinCount, ads.rewardMaxCount + 1)};
    }

    private AdsReward GetRandomAdsReward() {
        // Returns the first entry whose running weight sum exceeds a point from 0 to totalWeight:
        // with weights 1, 3, 6 and a point of 2.5, the sums 1 and 4 select the second entry.
        float point = totalWeight * UnityEngine.Random.value, weightSum = 0;
        for (int i = 0; i < adsRewardList.Count; i++) {
            weightSum += adsRewardList[i].weight;
            if (weightSum > point) {
                return adsRewardList[i];
            }
        }
        // Reached when no sum exceeds the point, as when Random.value is exactly 1.
        return adsRewardList.FindLast(x => x.weight != 0);
    }

    public bool IsReady
    {
        get {
            try {
                return Advertisement.IsReady(placementId);
            }
            catch (Exception) {
                return false;
            }
        }
    }


    public void ShowAd(Action<ShowResult> HandleShowResult)
    {
        if (Advertisement.IsReady(placementId)) {
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show(placementId, options);
        }
    }

    /// <summary>
    /// Compares today's yyyyMMdd date with the one stored for this name and user; on a mismatch it
    /// stores today, so only the first check of a new day returns false.
    /// </summary>
    private bool CheckDate(string name) {
        string date_now = GameManager.Instance.GetTime().ToString("yyyyMMdd");
        string date_before = PlayerPrefs.GetString("CheckDate_" + name + GameManager.Instance.UserID, string.Empty);
        if (date_now == date_before) {
            return true;
        }
        else {
            PlayerPrefs.SetString("CheckDate_" + name + GameManager.Instance.UserID, date_now);
            return false;
        }
    }
}
