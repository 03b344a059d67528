using UnityEngine;

/// <summary>
/// Obstacle that costs lives on contact. In a run it is ignored when needRoll is set and the player
/// is rolling. Otherwise it takes decreaseLife lives or, under invincibility, is hidden. In a race
/// it reports the hit to the racer and hides only for that racer.
/// </summary>
public class Obstacle : Item
{
    public int decreaseLife;

    public bool needRoll;

    public override void ItemGet()
    {
        base.ItemGet();

        MyDebug.LogYellow("Obstacle");

        if (GameManager.Instance.PlayerCtrl.isRoll && needRoll) return;

        HitObstacle();
        GameManager.Instance.PlaySound(AudioID.Hit);
    }

    public override void RaceItemGet(RacePlayer racePlayer)
    {
        if (racePlayer.isRoll && needRoll) return;

        racePlayer.HitObstacle(gameObject.name);

        HideObjForRacer(racePlayer);

        if (racePlayer.isPlayer)
        {
            GameManager.Instance.ActiveShakeCamera();
            GameManager.Instance.PlaySound(AudioID.Hit);
        }
    }

    /// <summary>
    /// Timed invincibility is used up by one obstacle: it is stopped, and its HUD countdown is
    /// given a time of 0. Distance invincibility only hides the obstacle. The camera shakes in
    /// every case.
    /// </summary>
    void HitObstacle()
    {
        if (!GameManager.Instance.PlayerCtrl.IsDistanceInvincible && GameManager.Instance.PlayerCtrl.TimeInvincible <= 0)
        {
            GameManager.Instance.life -= decreaseLife;
        }
        else
        {
            if (!GameManager.Instance.PlayerCtrl.IsDistanceInvincible && GameManager.Instance.PlayerCtrl.TimeInvincible > 0)
            {
                GameManager.Instance.PlayerCtrl.StopInvincible();
                GameManager.Instance.StartCountDown(0, ItemClipID.ClipInvincible);
            }

            HideObj();
        }

        MyDebug.LogYellow("Obstacle ShakeCamera");

        GameManager.Instance.ActiveShakeCamera();
    }
}
