/*
 * Base class for collectible items. ItemGet and RaceItemGet are empty hooks for subclasses to
 * override. Helpers spawn an effect on the player, hide the item, or roll it forward. In race
 * mode, HideObjForRacer hides the item only for the player-controlled racer and lets that racer
 * pass through groundCollider.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Item : MonoBehaviour
{
    [HideInInspector]
    public bool itemActive;

    public bool needRotate;

    [HideInInspector]
    public float moveSpeed;
    float moveTime = 3f;

    public Transform rollModel;

    [Tooltip("竞速模式需要指定的地面碰撞器，用于屏蔽与指定队员的碰撞")]
    public Collider groundCollider;

    public virtual void ItemGet()
    {

    }

    public virtual void RaceItemGet(RacePlayer racePlayer)
    {

    }

    protected void initEffect(GameObject prefab)
    {
        if (!prefab)
        {
            return;
        }

        // The effect is spawned at the player and parented to it so it follows, then raised 0.5 on
        // its local y.
        GameObject effect = Instantiate(prefab, GameManager.Instance.PlayerCtrl.transform.position, Quaternion.identity);
        effect.transform.parent = GameManager.Instance.PlayerCtrl.transform;
        effect.transform.localPosition = new Vector3(effect.transform.localPosition.x,
                       effect.transform.localPosition.y + 0.5f, effect.transform.localPosition.z);
    }

    protected void HideObj()
    {
        gameObject.SetActive(false);
    }

    protected void HideObjForRacer(RacePlayer racePlayer)
    {
        if (racePlayer.isPlayer)
        {
            // Renderers are switched off only when racePlayer.isPlayer; another racer's pickup
            // leaves the item visible and active.
            Renderer[] renders = GetComponentsInChildren<Renderer>();
            foreach (var item in renders)
            {
                item.enabled = false;
            }
        }

        if (groundCollider)
        {
            Physics.IgnoreCollision(racePlayer.GetComponent<Collider>(), groundCollider);
        }
    }

    public IEnumerator MoveForward()
    {
        // Moves along local back at moveSpeed for moveTime seconds and, if needRotate and
        // rollModel are set, rolls rollModel at -90 times moveSpeed degrees per second; moveSpeed
        // 2 gives 6 units and 180 degrees per second over 3 s.
        float tempMoveTime = this.moveTime;

        while (tempMoveTime > 0)
        {
            if (!GameManager.Instance.isPlaying)
            {
                StopAllCoroutines();
            }
            tempMoveTime -= Time.deltaTime;
            this.transform.Translate(Vector3.back * this.moveSpeed * Time.deltaTime);

            if (needRotate && rollModel)
            {
                rollModel.Rotate(Vector3.right,-90*moveSpeed*Time.deltaTime,Space.Self);
            }

            yield return 0;
        }

        yield return 0;
    }

}
