/*
 * Spins the object at 360 degrees per second around world up for the time given to StartDizzy,
 * which also restores full scale.
 */
using UnityEngine;

public class DizzyEffect : MonoBehaviour
{
    float dizzyTime = 0;
    float rotationWorld = 360f;

    void Update()
    {
        if (this.dizzyTime > 0)
        {
            this.dizzyTime -= Time.deltaTime;
            this.transform.Rotate(Vector3.up * this.rotationWorld * Time.deltaTime,Space.World);

            if (this.dizzyTime<0.5f)
            {
                // Shrinks over the final half second: 0.2 s left gives scale 0.4, and Max keeps it
                // from going below zero.
                this.transform.localScale = Vector3.one * Mathf.Max(this.dizzyTime, 0f) * 2;
            }
        }
    }

    public void StartDizzy(float time)
    {
        this.dizzyTime = time;
        this.transform.localScale = Vector3.one;
    }
}
