/*
 * The lane a runner stands in. The values count from left to right, because a side hit moves the
 * runner by adding or subtracting one and then clamps to 0..2.
 */
public enum Position
{
    Left = 0,
    Middle = 1,
    Right = 2
}
