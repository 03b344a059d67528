/*
 * The timed skills of a run. The first five are indexes: they pick the column of the equipment and
 * pet skill tables and the slot of the skill level and shard arrays, in the order double gold,
 * double score, invincible, magnet, fly. The others only drive the run's countdown bars; Null is -1,
 * which the pet table also uses for "no skill".
 */
public enum ItemClipID
{
    Null = -1,
    ClipDoubleGold = 0,
    ClipDoubleScore = 1,
    ClipInvincible = 2,
    ClipMagnet = 3,
    ClipFly = 4,
    ClipSprint = 5,
    ClipInvincibleDistance = 6
}
