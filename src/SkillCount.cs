/*
 * One HUD slot that counts down a power-up by time or by distance and shows the remaining fraction
 * as a bar fill. clip and rate are shared by both modes: a slot is free when clip is Null and rate
 * is 0, and in use for a clip while rate is above 0. Starting either countdown stops any coroutine
 * already running. When a countdown reaches zero, the slot clears itself and deactivates its
 * GameObject.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class SkillCount : MonoBehaviour
{
    /// <summary>
    /// Remaining fraction of the current countdown, written to the bar fill each frame.
    /// </summary>
    private float rate;
    private float totalTime;
    private float totalDistance;

    private Image skillCountBar;
    private Image skillCountIcon;
    private Text skillCountIcon_Text;

    ItemClipID clip = ItemClipID.Null;

    void Awake()
    {
        skillCountBar = CommonTool.GetComponentContainsName<Image>(gameObject, "SkillCountBar");
        skillCountIcon = CommonTool.GetComponentContainsName<Image>(gameObject, "SkillCountIcon");
        skillCountIcon_Text = CommonTool.GetComponentContainsName<Text>(gameObject, "SkillCountIcon_Text");
    }

    public bool CheckSkillCountInUse(ItemClipID clip)
    {
        if (this.clip == clip && rate > 0) return true;
        return false;
    }

    public bool CheckSkillCountUnUse()
    {
        if (clip == ItemClipID.Null && rate <= 0) return true;
        return false;
    }

    public void InitCountForTime(float time, ItemClipID id)
    {
        // While a time countdown runs, only the remaining time is replaced; clip, icon and
        // coroutine stay, and the coroutine still divides by the first total. Started at 10 s and
        // refreshed to 10 s with 4 s left, the bar goes back to full. A time of 0 ends it on the
        // next frame.
        if (totalTime > 0) totalTime = time;
        else
        {
            totalTime = time;
            clip = id;
            InitIcon();

            StopAllCoroutines();
            StartCoroutine(StartCountTime());
        }
    }

    IEnumerator StartCountTime()
    {
        // The first total is captured once, so rate = remaining / first total.
        float time = totalTime;
        while (totalTime > 0)
        {
            totalTime -= Time.deltaTime;
            rate = totalTime / time;
            skillCountBar.fillAmount = rate;
            yield return null;
        }

        rate = 0;
        // Resetting clip and rate releases the slot, so CheckSkillCountUnUse reports it free.
        clip = ItemClipID.Null;
        gameObject.SetActive(false);
    }

    public void InitCountForDistance(float distance, ItemClipID id)
    {
        if (totalDistance > 0) totalDistance = distance;
        else
        {
            totalDistance = distance;
            clip = id;
            InitIcon();
            StopAllCoroutines();
            StartCoroutine(StartCountDistance());
        }
    }

    IEnumerator StartCountDistance()
    {
        float distance = totalDistance;
        float lastDistance = GameManager.Instance.distance;
        while (totalDistance > 0)
        {
            // Subtracts the distance covered since the last frame: with 100 to go and 2 units run
            // per frame, rate falls by 0.02 each frame.
            totalDistance -= GameManager.Instance.distance - lastDistance;
            lastDistance = GameManager.Instance.distance;
            rate = totalDistance / distance;
            skillCountBar.fillAmount = rate;
            yield return null;
        }

        rate = 0;
        clip = ItemClipID.Null;
        gameObject.SetActive(false);
    }

    private void InitIcon()
    {
        // The x2 badge shows only for the invincible-distance, double-score and double-gold clips;
        // a clip not listed below keeps the previous sprite.
        skillCountIcon_Text.gameObject.SetActive(clip == ItemClipID.ClipInvincibleDistance || clip == ItemClipID.ClipDoubleScore || clip == ItemClipID.ClipDoubleGold);
        switch (clip)
        {
            case ItemClipID.ClipInvincibleDistance:
                GameManager.Instance.InitImage(skillCountIcon, "Image_00067");
                break;
            case ItemClipID.ClipSprint:
                GameManager.Instance.InitImage(skillCountIcon, "Image_00070");
                break;
            case ItemClipID.ClipDoubleGold:
                GameManager.Instance.InitImage(skillCountIcon, "Image_00100");
                skillCountIcon_Text.text ="x2";
                break;
            case ItemClipID.ClipDoubleScore:
                GameManager.Instance.InitImage(skillCountIcon, "Image_00101");
                skillCountIcon_Text.text = "x2";
                break;
            case ItemClipID.ClipInvincible:
                GameManager.Instance.InitImage(skillCountIcon, "Image_00102");
                break;
            case ItemClipID.ClipMagnet:
                GameManager.Instance.InitImage(skillCountIcon, "Image_00103");
                break;
            case ItemClipID.ClipFly:
                GameManager.Instance.InitImage(skillCountIcon, "Image_00104");
                break;
        }

    }
}
