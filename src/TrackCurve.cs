/*
 * Bends the track through the global shader vector _QOffset. It eases the vector from its current
 * value to a random target over 10 to 19 seconds, then restarts with a new target until StopCurve.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(TrackController))]
public class TrackCurve : MyMonoBehaviour {
    public bool isPause { get; set; }

    private IEnumerator co;

    public void StartCurve() {
        float totalTime = Random.Range(10, 20);
        co = TransitionCurve(totalTime);
        StartCoroutine(co);
    }

    public void StopCurve() {
        if (co != null)
            StopCoroutine(co);
    }

    private IEnumerator TransitionCurve(float totalTime) {
        Vector4 curOffset = Shader.GetGlobalVector("_QOffset");

        // The int Random.Range excludes its maximum, so x is ±20..39 and y is ±10..19.
        float nextX = Random.Range(20, 40) * (Random.value > 0.5f ? 1 : -1);
        float nextY = Random.Range(10, 20) * (Random.value > 0.5f ? 1 : -1);
        Vector4 nextOffset = new Vector4(nextX, nextY, 0, 0);

        float transitionTime = 0f;

        while (transitionTime < totalTime - 0.1f) {
            if (isPause == false) {
                // While paused, time does not advance; Lerp clamps, so the last frame lands
                // exactly on the target.
                transitionTime += Time.deltaTime;
                Shader.SetGlobalVector("_QOffset", Vector4.Lerp(curOffset, nextOffset, transitionTime / (totalTime - 0.1f)));
            }

            yield return null;
        }

        co = null;

        StartCurve();
    }

    [InspectorButton("reset curve")]
    private void Reset() {
        Shader.SetGlobalVector("_QOffset", Vector4.zero);
    }
}
