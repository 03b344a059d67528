/*
 * The phase of a race. Ready is 0, the state of a race that is not yet set up, so nothing runs a
 * race step before the racers exist.
 */
public enum RaceState
{
    Ready = 0,
    Racing = 1,
    Finish = 2
}
