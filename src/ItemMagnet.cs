/*
 * Magnet pickup: gets its duration from GameManager, applies it to the player, starts the matching
 * HUD countdown, hides itself and spawns effectHit.
 */
using UnityEngine;

public class ItemMagnet : Item
{
    public GameObject effectHit;

    public override void ItemGet()
    {
        base.ItemGet();

        var time = GameManager.Instance.GetSkillDuration(ItemClipID.ClipMagnet);

        GameManager.Instance.PlayerCtrl.Magnet(time);
        GameManager.Instance.StartCountDown(time, ItemClipID.ClipMagnet);
        GameManager.Instance.PlaySound(AudioID.Item);

        HideObj();

        initEffect(effectHit);
    }
}
