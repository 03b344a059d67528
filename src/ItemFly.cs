/*
 * Fly pickup: gets the skill duration from GameManager, starts flying and the matching HUD
 * countdown, hides itself and spawns effectHit.
 */
using UnityEngine;

public class ItemFly : Item
{
    public GameObject effectHit;

    public override void ItemGet()
    {
        base.ItemGet();

        var time = GameManager.Instance.GetSkillDuration(ItemClipID.ClipFly);

        GameManager.Instance.PlayerCtrl.Fly(time);
        GameManager.Instance.StartCountDown(time, ItemClipID.ClipFly);
        GameManager.Instance.PlaySound(AudioID.Item);

        HideObj();

        initEffect(effectHit);
    }
}
