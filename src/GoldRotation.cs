/*
 * When a collider tagged "Item" enters the trigger, plays the gold or score pickup depending on
 * its Item subtype; other items are ignored.
 */
using UnityEngine;

public class GoldRotation : MonoBehaviour
{
    void OnTriggerEnter(Collider col)
    {
        if (col.tag == "Item")
        {
            Item item = col.GetComponent<Item>();

            if (item is ItemGold)
            {
                col.GetComponent<ItemGold>().PlayGold();
            }
            else if (item is ItemScore)
            {
                col.GetComponent<ItemScore>().PlayScore();
            }
        }
    }
}
