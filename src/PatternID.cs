/*
 * The older name of a track theme, kept by theme doors, track patterns and the saved play mode.
 * Its values are the same as Theme's, so a PatternID can be passed on as a Theme's int.
 */
public enum PatternID
{
    City = 0,
    Park = 1
}
