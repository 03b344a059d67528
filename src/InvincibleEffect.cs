/*
 * Spins the invincibility effect at 360 degrees per second while the main player is invincible,
 * either by distance or by time. An effect placed under a RacePlayer does nothing in Update, and
 * StartInvincible restores full scale.
 */
using UnityEngine;

/// <summary>
/// 玩家无敌状态下的特效
/// </summary>
public class InvincibleEffect : MonoBehaviour
{
    private RacePlayer racePlayer;
    float rotationWorld = 360f;

    protected void Start()
    {
        this.racePlayer = base.GetComponentInParent<RacePlayer>();
    }

    void Update()
    {
        if (this.racePlayer)
        {
            return;
        }

        if (GameManager.Instance.PlayerCtrl.IsDistanceInvincible)
        {
            this.transform.Rotate(Vector3.up * this.rotationWorld * Time.deltaTime, Space.World);
        }
        else if (GameManager.Instance.PlayerCtrl.TimeInvincible > 0)
        {
            this.transform.Rotate(Vector3.up * this.rotationWorld * Time.deltaTime, Space.World);

            //结尾动画
            if (GameManager.Instance.PlayerCtrl.TimeInvincible < 0.5f)
            {
                this.transform.localScale = Vector3.one * GameManager.Instance.PlayerCtrl.TimeInvincible * 2;
            }
        }
    }

    public void StartInvincible()
    {
        this.transform.localScale = Vector3.one;
    }
}
