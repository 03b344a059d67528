/*
 * One recorded race input. Records store these as ints, so the values are fixed; None, the
 * default, stands for no input.
 */
public enum VirtualInputType
{
    None = 0,
    Left = 1,
    Right = 2,
    Jump = 3,
    Roll = 4,
    Sprint = 5
}
