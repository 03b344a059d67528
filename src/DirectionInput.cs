/*
 * The direction of one swipe or key press in a run or a race. Null, the default of a fresh field,
 * means no input this frame.
 */
public enum DirectionInput
{
    Null = 0,
    Up = 1,
    Down = 2,
    Left = 3,
    Right = 4
}
