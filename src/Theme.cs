/*
 * The look of the endless track's sections and buildings. The member's name is part of the path
 * Pattern/<Theme>/Item, and the values match PatternID's, because a theme door's PatternID is
 * passed on as a Theme.
 */
public enum Theme
{
    City = 0,
    Park = 1
}
