/*
 * Pickup giving the player JumpDouble for its inspector-set duration; no HUD countdown is started.
 */
using UnityEngine;

public class ItemJump : Item
{
    public float duration;

    public GameObject effectHit;

    public override void ItemGet()
    {
        base.ItemGet();

        GameManager.Instance.PlayerCtrl.JumpDouble(duration);
        GameManager.Instance.PlaySound(AudioID.Item);

        HideObj();

        initEffect(effectHit);
    }
}
