/*
 * Item subclass with no members; all behaviour comes from Item.
 */
using UnityEngine;

public class ItemPatternEntry : Item
{
}
