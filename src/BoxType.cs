/*
 * Which box a reward list came from; the reward screen shows the matching box, and None means the
 * rewards came from no box.
 */
public enum BoxType
{
    None = 0,
    FreeBox = 1,
    EndlessBox = 2,
    BrickBox = 3
}
