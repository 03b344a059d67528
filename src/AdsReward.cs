/*
 * Serializable record of an ad reward's ids, count range and weight.
 */
using System;

[Serializable]
public class AdsReward
{
    public int id;
    public int rewardID;
    public int rewardMinCount;
    public int rewardMaxCount;
    public float weight;
}
