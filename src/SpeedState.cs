/*
 * Whether a racer is running at normal speed or under a speed-up or slow-down pad. Normal is the
 * default.
 */
public enum SpeedState
{
    Normal = 0,
    SpeedUp = 1,
    SlowDown = 2
}
