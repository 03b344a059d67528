/*
 * Double-score pickup: gets the skill duration from GameManager, applies it to the player, starts
 * the matching HUD countdown, hides itself and spawns effectHit.
 */
using UnityEngine;

public class ItemDoubleScore : Item
{
    public GameObject effectHit;

    public override void ItemGet()
    {
        base.ItemGet();

        var time = GameManager.Instance.GetSkillDuration(ItemClipID.ClipDoubleScore);

        GameManager.Instance.PlayerCtrl.DoubleScore(time);
        GameManager.Instance.StartCountDown(time, ItemClipID.ClipDoubleScore);
        GameManager.Instance.PlaySound(AudioID.Item);

        HideObj();

        initEffect(effectHit);
    }
}
