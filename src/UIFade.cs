/*
 * Fades an Image in and out through static calls that reach the instance registered in Awake, the
 * most recently awoken one. FadeIn enables the image and raises its alpha from 0 to 1 over the
 * duration. FadeOut lowers it to 0 and disables it, and done runs after either.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public sealed class UIFade : MonoBehaviour {
    #region 安全代码

    [SerializeField] private Image image;

    private static UIFade instance;

    public static void FadeIn(float duration = 1f, Action done = null) {
        if (instance) {
            instance.StartFadeIn(duration, done);
        }
        else {
            Debug.LogWarning("Not found UIFade instance");
            // Without an instance, the callback still runs at once, so callers waiting on it
            // continue.
            done?.Invoke();
        }
    }

    public static void FadeOut(float duration = 1f, Action done = null) {
        if (instance) {
            instance.StartFadeOut(duration, done);
        }
        else {
            Debug.LogWarning("Not found UIFade instance");
            done?.Invoke();
        }
    }

    private void Awake() {
        instance = this;
    }

    #endregion

    private void SetImageAlpha(float alpha) {
        Color c = image.color;
        c.a = alpha;
        image.color = c;

        Debug.Log("alpha: " + alpha);
    }

    IEnumerator AsyncFadeIn(float duration, Action done = null) {
        image.enabled = true;
        float t = 0f;
        float alpha = 0f;
        while (t < duration) {
            // Alpha is applied before it advances, so each frame shows the previous step's value
            // and the end value is set after the loop; a zero duration skips the loop and calls
            // done in the same frame.
            SetImageAlpha(alpha);
            t += Time.deltaTime;
            alpha = Mathf.Lerp(0f, 1f, t / duration);
            yield return null;
        }

        SetImageAlpha(1f);
        done?.Invoke();
    }

    IEnumerator AsyncFadeOut(float duration, Action done = null) {
        float t = 0f;
        float alpha = 1f;
        while (t < duration) {
            SetImageAlpha(alpha);
            t += Time.deltaTime;
            alpha = Mathf.Lerp(1f, 0f, t / duration);
            yield return null;
        }

        SetImageAlpha(0f);
        image.enabled = false;
        done?.Invoke();
    }

    private void StartFadeIn(float duration, Action done = null) {
        StartCoroutine(AsyncFadeIn(duration, done));
    }

    private void StartFadeOut(float duration, Action done = null) {
        StartCoroutine(AsyncFadeOut(duration, done));
    }
}
