/*
 * Invincibility pickup: gets its duration from GameManager, applies it to the player and starts
 * the matching HUD countdown, then hides itself and spawns effectHit.
 */
using UnityEngine;

public class ItemInvincible : Item
{
    public GameObject effectHit;

    public override void ItemGet()
    {
        base.ItemGet();

        var time = GameManager.Instance.GetSkillDuration(ItemClipID.ClipInvincible);

        GameManager.Instance.PlayerCtrl.InvincibleForTime(time);
        GameManager.Instance.StartCountDown(time, ItemClipID.ClipInvincible);
        GameManager.Instance.PlaySound(AudioID.Item);

        HideObj();

        initEffect(effectHit);
    }
}
