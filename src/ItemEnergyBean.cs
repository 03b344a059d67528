/*
 * Race pickup that hides for the touching racer and adds 0.3 sprint energy, going to
 * tempSprintEnergy instead while that racer is sprinting.
 */
using UnityEngine;

public class ItemEnergyBean : Item
{
    float value = 0.3f;

    public override void RaceItemGet(RacePlayer racePlayer)
    {
        HideObjForRacer(racePlayer);

        if (!racePlayer.isSprint)
        {
            racePlayer.sprintEnergy += value;
        }
        else
        {
            racePlayer.tempSprintEnergy += value;
        }

        if (racePlayer.isPlayer)
        {
            GameManager.Instance.PlaySound(AudioID.EnergyBean);
        }
    }
}
