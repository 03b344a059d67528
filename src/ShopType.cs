/*
 * The shop tab to open, as an index into the shop's tab toggles: 0 diamonds, 1 gold, 2 props,
 * 3 treasure. Furniture opens the treasure tab, where the boxes behind the shop's red point are.
 * BrickFlute is used when a revival lacks diamonds, so it opens the diamond tab.
 */
public static class ShopType
{
    public const int Diamond = 0;
    public const int Gold = 1;
    public const int Furniture = 3;
    public const int BrickFlute = 0;
}
