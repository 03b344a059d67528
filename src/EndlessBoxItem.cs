/*
 * Displays one endless box in a row of boxes and reacts to taps according to the box's status.
 * InitEndlessBox records the box, its index and a fast-open callback, and hides the item when the
 * status is Unavailable. For Opening it computes the seconds left from the box's open time and
 * starts a one-second countdown coroutine. When the countdown reaches zero, or is already over at
 * init, GameManager.OnEndlessBoxCoroutineOver is called. A tap on an opening box turns the
 * remaining time into a diamond price and passes it to the callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EndlessBoxItem : GuiItem
{
    private EndlessBox endlessBox;
    private Action<int> showFastOpenBoxTip;
    private int boxIndex;
    private Image getImage;
    private Image openImage;
    private Text timeText;

    /// <summary>
    /// Diamond price for skipping a full interval; the actual price scales with the fraction of
    /// time still left.
    /// </summary>
    private int endlessBoxDiamond = 36; //快速开启奇迹点需要的钻石数量
    /// <summary>
    /// 10800 seconds, the full opening time.
    /// </summary>
    private int endlessBoxIntervalTime = 3 * 3600; //开奇迹点的间隔时间
    /// <summary>
    /// Seconds left while opening. It stays -1 until an Opening box is initialised and is
    /// decremented by the countdown.
    /// </summary>
    private double endlessBoxRemainTime = -1;

    private void Awake()
    {
        var button = GetComponent<Button>();
        button.onClick.AddListener(OnEndlessBoxClick);
    }

    /// <summary>
    /// 初始化奇迹盒的状态
    /// </summary>
    /// <param name="box"></param>
    public void InitEndlessBox(EndlessBox box, int index, Action<int> fastOpen)
    {
        if (box == null)
        {
            return;
        }
        endlessBox = box;
        boxIndex = index;
        showFastOpenBoxTip = fastOpen;
        // Stops any countdown from an earlier call, so repeated initialisation never runs two
        // timers on this item.
        StopAllCoroutines();

        gameObject.SetActive(endlessBox.status != EndlessBoxStatus.Unavailable);
        if (endlessBox.status == EndlessBoxStatus.Unavailable)
        {
            return;
        }
        InitGui();
        // All three markers are hidden first, so a Normal box shows none and every other shown
        // status turns on exactly one.
        getImage.gameObject.SetActive(false);
        openImage.gameObject.SetActive(false);
        timeText.gameObject.SetActive(false);

        if (endlessBox.status == EndlessBoxStatus.Normal)
        {
            return;
        }
        switch (endlessBox.status)
        {
            case EndlessBoxStatus.CanOpen:
                {
                    openImage.gameObject.SetActive(true);
                } break;

            case EndlessBoxStatus.CanReceive:
                {
                    getImage.gameObject.SetActive(true);
                } break;

            case EndlessBoxStatus.Opening:
                {
                    timeText.gameObject.SetActive(true);
                    var nowTime = GameManager.Instance.GetTime();
                    // openTime holds year, month, day, hour, minute and second in that order, as
                    // the DateTime constructor takes them.
                    var openTime = new DateTime(endlessBox.openTime[0],
                        endlessBox.openTime[1], endlessBox.openTime[2],
                        endlessBox.openTime[3], endlessBox.openTime[4], endlessBox.openTime[5]);
                    var timeSpan = nowTime - openTime;
                    // Example: a box opened one hour ago gives 10800 - 3600 = 7200 seconds left.
                    endlessBoxRemainTime = endlessBoxIntervalTime - timeSpan.TotalSeconds;
                    // Unity cannot start a coroutine on an object that is inactive in the
                    // hierarchy, so in that case, as when no time is left, the box is reported
                    // over at once.
                    if (endlessBoxRemainTime > 0 && gameObject.activeInHierarchy)
                    {
                        StartCoroutine(EndlessBoxCoroutine());
                    }
                    else
                    {
                        GameManager.Instance.OnEndlessBoxCoroutineOver();
                    }
                } break;
        }
    }

    IEnumerator EndlessBoxCoroutine()
    {
        while (endlessBoxRemainTime > 0)
        {
            // Truncates to whole seconds and shows hh:mm:ss, e.g. 7200 becomes 02:00:00.
            var ts = new TimeSpan(0, 0, (int)endlessBoxRemainTime);
            timeText.text = ts.ToString();
            yield return new WaitForSeconds(1);
            --endlessBoxRemainTime;
        }

        GameManager.Instance.OnEndlessBoxCoroutineOver();
    }

    protected override void OnStart(Dictionary<string, GameObject> gameObjectDict)
    {
        getImage = CommonTool.GetComponentContainsName<Image>(gameObject, "_Get");
        openImage = CommonTool.GetComponentContainsName<Image>(gameObject, "_Open");
        timeText = CommonTool.GetComponentContainsName<Text>(gameObject, "_Time");
    }

    protected override void OnShowTextAndImage(Dictionary<string, GameObject> gameObjectDict)
    {
        var getText = CommonTool.GetComponentContainsName<Text>(gameObject, "_Get");
        var openText = CommonTool.GetComponentContainsName<Text>(gameObject, "_Open");
        GameManager.Instance.InitText(getText, "Text_00021");
        GameManager.Instance.InitText(openText, "Text_00020");
    }

    private void OnEndlessBoxClick()
    {
        switch (endlessBox.status)
        {
            case EndlessBoxStatus.Normal:
                {
                    GameManager.Instance.ShowCommonTip("Text_00140");
                } break;

            case EndlessBoxStatus.CanOpen:
                {
                    GameManager.Instance.OpenEndlessBox(boxIndex);
                } break;

            case EndlessBoxStatus.CanReceive:
                {
                    GameManager.Instance.GetEndlessBoxRewards();
                } break;

            case EndlessBoxStatus.Opening:
                {
                    if (showFastOpenBoxTip != null)
                    {
                        // Rounds up, so any time left costs at least one diamond. For example,
                        // 7200 s gives ceil(36 * 7200 / 10800) = 24, and 100 s gives ceil(0.33) =
                        // 1.
                        var diamond = Mathf.CeilToInt(endlessBoxDiamond * (float)endlessBoxRemainTime / endlessBoxIntervalTime);
                        showFastOpenBoxTip(diamond);
                    }
                } break;
        }
    }
}
