/*
 * Double-gold pickup: gets the skill duration from GameManager, applies it to the player, starts
 * the matching HUD countdown, hides itself and spawns effectHit.
 */
using UnityEngine;

public class ItemDoubleGold : Item
{
    public GameObject effectHit;

    public override void ItemGet()
    {
        base.ItemGet();

        var time = GameManager.Instance.GetSkillDuration(ItemClipID.ClipDoubleGold);

        GameManager.Instance.PlayerCtrl.DoubleGold(time);
        GameManager.Instance.StartCountDown(time, ItemClipID.ClipDoubleGold);
        GameManager.Instance.PlaySound(AudioID.Item);

        HideObj();

        initEffect(effectHit);
    }
}
