/*
 * Trigger on the player's magnet that starts pulling gold and score items toward itself. It does
 * nothing when a RacePlayer sits among its parents, and it skips items whose z is behind the
 * player's.
 */
using UnityEngine;

public class Magnet : MonoBehaviour
{
    RacePlayer racePlayer;

    protected void Start()
    {
        racePlayer = GetComponentInParent<RacePlayer>();
    }

    void OnTriggerEnter(Collider col)
    {
        if (racePlayer) return;

        if (col.tag == "Item")
        {
            if (col.transform.position.z < GameManager.Instance.PlayerCtrl.transform.position.z) return;

            Item item = col.GetComponent<Item>();

            if (item is ItemGold)
            {
                col.GetComponent<ItemGold>().StartAbsorb(gameObject);
            }
            else if (item is ItemScore)
            {
                col.GetComponent<ItemScore>().StartAbsorb(gameObject);
            }
        }
    }
}
