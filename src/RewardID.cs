/*
 * Reward ids that the reward icon marks with a label. The prop ids are the real reward ids 8 to 11
 * (props 0 to 3). DoubleGold and DoubleDiamond lie outside every id the data uses (0 to 12 and the
 * pet shards 100 to 111), so no real reward is shown as a double.
 */
public enum RewardID
{
    PropFlyFix = 8,
    PropRewardFix = 9,
    PropScoreFix = 10,
    PropMagnetFix = 11,
    DoubleGold = 200,
    DoubleDiamond = 201
}
