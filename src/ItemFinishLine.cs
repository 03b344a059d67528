/*
 * In a race, touching this item ends that racer's race.
 */
using UnityEngine;

public class ItemFinishLine : Item
{
    public override void RaceItemGet(RacePlayer racePlayer)
    {
        racePlayer.RaceFinish();
    }
}
