/*
 * The ids of the four props bought in the shop and taken into a run, as ints because prop data
 * keeps its id as an int. They are the indexes of the prop counts and of the run's prop toggles,
 * and prop id n is the reward id 8 + n.
 */
public static class PropID
{
    public const int FlyFix = 0;
    public const int RewardFix = 1;
    public const int ScoreFix = 2;
    public const int MagnetFix = 3;
}
