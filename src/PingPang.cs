/*
 * Moves the object back and forth along world X between minX and maxX at a fixed speed, but only
 * while RaceController reports a race in progress.
 */
using UnityEngine;
using Taltelio.Creative;

public class PingPang : MonoBehaviour
{
    int dir;
    float xOffset;

    [SerializeField]
    float minX = -1.5f;
    [SerializeField]
    float maxX = 1.5f;
    [SerializeField]
    float speed = 1;
    [SerializeField]
    int startDir = 1;

    protected void Start()
    {
        dir = startDir;
        // The starting offset is the current X, which may lie outside the bounds; the first step
        // then clamps it into range and reverses direction.
        xOffset = transform.position.x;
    }

    void FixedUpdate()
    {
        if (RaceController.Instance && RaceController.Instance.isRacing) {
            float dt = Time.deltaTime;
            xOffset += dir * speed * dt;
            // When the offset crosses a bound it is clamped and the direction flips: at 1.6 with
            // maxX 1.5 it snaps to 1.5 and heads back.
            if (xOffset > maxX || xOffset < minX) {
                xOffset = Mathf.Clamp(xOffset, minX, maxX);
                dir *= -1;
            }

            Vector3 pos = transform.position;
            pos.x = xOffset;
            transform.position = pos;
        }
    }
}
