/*
 * Race pad that calls SpeedUp(0.2) on the touching racer, with a sound only when isPlayer.
 */
using UnityEngine;

public class ItemAcceleratorUp : Item
{
    float addTime = 0.2f;

    public override void RaceItemGet(RacePlayer player)
    {
        player.SpeedUp(addTime);
        if (player.isPlayer)
        {
            GameManager.Instance.PlaySound(AudioID.SpeedUp);
        }
    }
}
