/*
 * Shows the free box state from GameManager's PlayerFreeBox: a countdown while it cools down, then
 * an ad button or a get button. InitFreeBox computes the remaining seconds from the stored claim
 * time and starts a countdown that ticks once per second. The countdown calls RefreshFreeBoxInfo
 * when it reaches zero, and InitFreeBox also calls it at once for the current state.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 免费宝箱
/// </summary>
public class FreeBoxItem : GuiItem
{
	private FreeBox freebox;
	private GameObject freeBoxAdvBtn;
	private GameObject freeBoxGetBtn;
	private GameObject freeBoxAdvBtnMask;
	private GameObject freeBoxRedPoint;
	private Text freeBoxTime;
	
	/// <summary>
	/// Waiting period in seconds, measured from the stored claim time.
	/// </summary>
	private int freeBoxIntervalTime = 21600;
    /// <summary>
    /// Starts at -1 so the box counts as ready until a claim time has been read.
    /// </summary>
    private double freeBoxRemainTime = -1;

	//初始化免费宝箱
	public void InitFreeBox()
	{
		freebox = GameManager.Instance.PlayerFreeBox;
		InitGui();

		//刷新免费宝箱的互动信息
		RefreshFreeBoxTime();
		RefreshFreeBoxInfo();
	}

	protected override void OnStart(Dictionary<string, GameObject> gameObjectDict)
	{
		freeBoxAdvBtn = gameObjectDict["FreeBoxAdvBtn"];
		freeBoxGetBtn = gameObjectDict["FreeBoxGetBtn"];
		freeBoxAdvBtnMask = gameObjectDict["FreeBoxAdvBtnMask"];
		freeBoxRedPoint = gameObjectDict["FreeBoxRedPoint"];
		freeBoxTime = gameObjectDict["FreeBoxTime"].GetComponent<Text>();
	}

	protected override void OnShowTextAndImage(Dictionary<string, GameObject> gameObjectDict)
	{
		Text freeBoxTitle = gameObjectDict["FreeBoxTitle"].GetComponent<Text>();
		GameManager.Instance.InitText(freeBoxTitle, "Text_00059");
	}

	//免费宝箱剩余时间更新
	private void RefreshFreeBoxTime()
	{
		//这个list用于记录领取奖励的时间
		if (freebox.getRewardTime.Count < 6)
		{
			// With fewer than six values, the remaining time keeps its earlier value.
			return;
		}

		//年 月 日 时 分 秒
		DateTime dt = new DateTime(freebox.getRewardTime[0], freebox.getRewardTime[1], freebox.getRewardTime[2],
				freebox.getRewardTime[3],freebox.getRewardTime[4],freebox.getRewardTime[5]);
		DateTime now = GameManager.Instance.GetTime(false);
        //算出相差的时间转换为秒
        TimeSpan ts = now - dt;
        //得到离我们目标时间所需目标的时间。
        freeBoxRemainTime = freeBoxIntervalTime - ts.TotalSeconds;
		//避免冲突
		StopAllCoroutines();
        //而且剩余的秒数大于0
        if (freeBoxRemainTime > 0)
        {
			StartCoroutine(FreeBoxCoroutine());
        }
	}

	//剩余时间大于0刷新免费宝箱互动信息
	private IEnumerator FreeBoxCoroutine()
	{
        while (freeBoxRemainTime > 0)
        {
			//倒计时
            TimeSpan tempTs = new TimeSpan(0, 0, (int)freeBoxRemainTime);
            freeBoxTime.text = tempTs.ToString();
            yield return new WaitForSeconds(1);
            // Counts down one second per wait instead of rereading the clock.
            freeBoxRemainTime--;
        }

		// At zero the countdown hides itself and shows the ad button if no ad has been seen yet,
		// otherwise the get button; the ad mask follows IsAdsReady on its own.
		RefreshFreeBoxInfo();
	}
	
	//刷新免费宝箱互动信息
	private void RefreshFreeBoxInfo()
	{
		//没有剩余时间而且没有看过广告时显示广告按钮
		freeBoxAdvBtn.SetActive(!freebox.hasSeenAdv && freeBoxRemainTime <= 0);
		//按钮显示
		freeBoxGetBtn.SetActive(freebox.hasSeenAdv && freeBoxRemainTime <= 0);
		//红色感叹号显示
		freeBoxRedPoint.SetActive(freeBoxRemainTime <= 0 && GameManager.Instance.IsAdsReady);
		//文字时间显示
		freeBoxTime.gameObject.SetActive(freeBoxRemainTime>0);
		//遮罩显示
		freeBoxAdvBtnMask.SetActive(!GameManager.Instance.IsAdsReady);
	}


}
