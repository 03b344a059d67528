/*
 * Track entrance that switches the theme: on pickup it sets the player's TimeDoor to 60 and lifts
 * the tunnel object. It then runs UIFade.FadeIn over 0.5 s, switches the track theme in its
 * callback, and fades out over 1 s. OnEnable re-shows the tunnel and disables the entrance while
 * the player is flying, and OnDisable drops the tunnel back to local height 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ItemThemeEntry : Item
{
    [Header("隧道物体")]
    [SerializeField] private Transform moveUp_;

    [SerializeField] PatternID theme;

    [Header("隧道高度")]
    [SerializeField] private float moveUpHeight = 3.8f;

    [Header("隧道长度")]
    [SerializeField] private float moveUpLength = 6f;

    protected void OnEnable()
    {
        if (moveUp_ && !moveUp_.gameObject.activeSelf)
            moveUp_.gameObject.SetActive(true);

		if (GameManager.Instance.PlayerCtrl && GameManager.Instance.PlayerCtrl.isFly) {gameObject.SetActive(false); }
    }

    void OnDisable()
    {
        if (moveUp_)
            moveUp_.localPosition = new Vector3(moveUp_.localPosition.x, 0, moveUp_.localPosition.z);

    }

    public override void ItemGet()
    {
        if (GameManager.Instance.PlayerCtrl)
            GameManager.Instance.PlayerCtrl.TimeDoor = 60;

        if (moveUp_)
            StartCoroutine(PlayEntry());

        UIFade.FadeIn(0.5f, () =>
        {
            GameManager.Instance.SwitchTrackTheme((int)theme);
            UIFade.FadeOut(1f, () =>
            {
            });
        });
    }

    IEnumerator PlayEntry()
    {
        yield return new WaitForSeconds(0.2f);

        Vector3 oldPos = moveUp_.position;
        float duration = 1;
        if (GameManager.Instance.speed > 0)
        {
            // The rise lasts as long as the player needs to cover moveUpLength: at speed 12 with
            // length 6 that is 0.5 s, so height 3.8 is climbed at 7.6 units per second. At zero or
            // negative speed the rise falls back to 1 s.
            duration = moveUpLength / GameManager.Instance.speed;
        }

        float vSpeed = moveUpHeight / duration;
        while (duration > 0)
        {
            moveUp_.Translate(0f, vSpeed * Time.deltaTime, 0f);
            duration -= Time.deltaTime;
            yield return null;
        }

        // Restoring the starting world position undoes the rise, including any overshoot from the
        // last frame.
        moveUp_.position = oldPos;
    }
}
