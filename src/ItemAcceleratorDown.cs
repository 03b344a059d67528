/*
 * Race pad that calls SlowDown(1) on the touching racer, with a sound only when isPlayer.
 */
using UnityEngine;

public class ItemAcceleratorDown : Item
{
    float addTime = 1;

    public override void RaceItemGet(RacePlayer player)
    {
        player.SlowDown(addTime);
        if (player.isPlayer)
        {
            GameManager.Instance.PlaySound(AudioID.SpeedDown);
        }
    }
}
