/*
 * Obstacle that has to be touched twice to cost a life. In a run, the first unprotected touch
 * calls Touch for 5 seconds. In a race, each contact is only reported to the racer, with shake and
 * sound for the local player.
 */
using UnityEngine;

public class ObstacleTouch : Item
{
    int decreaseLife = 1;

    int touchMaxTimes = 2;

    float touchDuration = 5f;

    public override void ItemGet()
    {
        base.ItemGet();

        MyDebug.LogYellow("ObstacleTouch");

        TouchObstacle();

        GameManager.Instance.PlaySound(AudioID.Hit);
    }

    public override void RaceItemGet(RacePlayer racePlayer)
    {
        racePlayer.HitObstacle(gameObject.name);

        if (racePlayer.isPlayer)
        {
            GameManager.Instance.ActiveShakeCamera();
            GameManager.Instance.PlaySound(AudioID.Hit);
        }
    }

    void TouchObstacle()
    {
        // Nothing happens once lives are already used up.
        if (GameManager.Instance.life <= 0) return;

        if (!GameManager.Instance.PlayerCtrl.IsDistanceInvincible && GameManager.Instance.PlayerCtrl.TimeInvincible <= 0)
        {
            GameManager.Instance.PlayerCtrl.touchTimes++;
            // touchTimes lives on the player controller, so touches count across obstacles: from
            // 0, the first touch makes 1 and starts Touch. The next makes 2, which reaches
            // touchMaxTimes, cancels the touch, starts a sideways move and costs one life.
            if (GameManager.Instance.PlayerCtrl.touchTimes >= touchMaxTimes)
            {
                GameManager.Instance.PlayerCtrl.CancelTouch();

                GameManager.Instance.PlayerCtrl.StartMoveHorizontal(gameObject.name);

                GameManager.Instance.life -= decreaseLife;

                MyDebug.LogYellow("Touch ShakeCamera");

                GameManager.Instance.ActiveShakeCamera();
            }
            else
            {
                GameManager.Instance.PlayerCtrl.Touch(touchDuration, gameObject.name);
            }
        }
        else
        {
            // Timed invincibility is ended as in Obstacle, and the whole parent object is
            // deactivated rather than this item alone.
            if (!GameManager.Instance.PlayerCtrl.IsDistanceInvincible && GameManager.Instance.PlayerCtrl.TimeInvincible > 0)
            {
                GameManager.Instance.PlayerCtrl.StopInvincible();
                GameManager.Instance.StartCountDown(0, ItemClipID.ClipInvincible);
            }

            transform.parent.gameObject.SetActive(false);

            MyDebug.LogYellow("Touch ShakeCamera");
            GameManager.Instance.ActiveShakeCamera();
        }

    }
}
