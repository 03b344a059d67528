/*
 * The character's animation states, written to the animator's int parameter "AniStatus". The
 * numbers are fixed because animator controllers enter their states on these values; -1 is
 * written directly by state behaviours to mean "no request", so no member uses it. 12 is also
 * written directly by the result screen for its pose, which is Win01.
 */
public enum AniStatus
{
    Idle = 0,
    Run = 1,
    JumpUp = 2,
    JumpLoop = 3,
    JumpLeft = 4,
    JumpRight = 5,
    Roll = 6,
    TouchLeft = 7,
    TouchRight = 8,
    Dead = 9,
    FlyStart = 10,
    FlyEnd = 11,
    Win01 = 12,
    Exact = 13,
    FlyIn = 14,
    RaceReady = 15,
    RaceFinish = 16
}
