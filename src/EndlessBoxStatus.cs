/*
 * The state of one endless box slot, saved as an int. Lock is 0 because a fresh slot is empty and
 * new boxes are only put into Lock slots.
 */
public enum EndlessBoxStatus
{
    Lock = 0,
    Normal = 1,
    CanOpen = 2,
    Opening = 3,
    CanReceive = 4,
    Unavailable = 5
}
