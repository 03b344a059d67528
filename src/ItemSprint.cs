/// <summary>
/// Item subclass with no members; all behaviour comes from Item.
/// </summary>
public class ItemSprint : Item
{
}
