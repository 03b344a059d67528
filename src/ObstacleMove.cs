/*
 * While playing, starts MoveForward on any entering Item with positive moveSpeed; the coroutine
 * runs on that item, not here.
 */
using UnityEngine;

public class ObstacleMove : MonoBehaviour
{
    void OnTriggerEnter(Collider col)
    {
        if (GameManager.Instance.isPlaying && col.tag == "Item")
        {
            var item = col.GetComponent<Item>();
            if (item && item.moveSpeed > 0)
            {
                item.StartCoroutine(item.MoveForward());
            }
        }
    }
}
