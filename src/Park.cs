/*
 * The three parks of the playground, in unlock order. The member's name is part of the park's
 * resource paths and of its data file names (FunParkInfo_Park0 and so on).
 */
public enum Park
{
    Park0 = 0,
    Park1 = 1,
    Park2 = 2
}
