/*
 * Fills a mission row from a Mission: the description, progress, as many rewards as the prefab has
 * slots, and a button that either goes to the mission or claims its reward. Claimed missions show
 * a received marker instead of the button. The button reacts only to its first click.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 任务界面的预制物
/// </summary>
public class MissionItem : GuiItem
{
	private Mission mission;
	private Button missionItemBtn;
	private GameObject missionItemReceived;

	private bool isLock;
	private void Awake()
	{
		missionItemBtn = CommonTool.GetComponentByName<Button>(gameObject, "MissionItemBtn");
		missionItemBtn.onClick.AddListener(OnMissionBtn);
	}

	protected override void InitPrefabItem(object data)
	{
		mission = (Mission)data;

		if (mission==null)
		{
			return;
		}
		InitGui();

		//控制任务按钮和已领取标记的显示
		missionItemBtn.gameObject.SetActive(!mission.isRewardReceived);
		missionItemReceived.SetActive(mission.isRewardReceived);

		//已经领取的任务显示
		Image missionReceivedImage = CommonTool.GetComponentContainsName<Image>(gameObject,"MissionItemReceived");
		GameManager.Instance.InitImage(missionReceivedImage,"Image_00072");
		//进行中的刷新图片
		if (!mission.isRewardReceived)
		{
			Image imageComponent = missionItemBtn.GetComponent<Image>();
			Text textComponent = missionItemBtn.GetComponentInChildren<Text>();
			//判断任务是否完成
			if (mission.curCount>=mission.targetCount)
			{
				//任务完成显示
				GameManager.Instance.InitImage(imageComponent,"Image_00020");
				GameManager.Instance.InitText(textComponent, "Text_00068");
			}
			else
			{
				//任务没有完成显示
				GameManager.Instance.InitImage(imageComponent, "Image_00078");
				GameManager.Instance.InitText(textComponent, "Text_00067");
                //这两个任务没有前往按钮
                if (mission.id == 8 || mission.id == 9)
                {
                    // Missions 8 and 9 get no go button while incomplete.
                    missionItemBtn.gameObject.SetActive(false);
                }
            }
		}

		// Passing true includes inactive slots, so slots hidden on an earlier fill can be shown
		// again.
		RewardItem[] rewardItemPrefabList = GetComponentsInChildren<RewardItem>(true);
        //最小的预制体个数
		int min = Mathf.Min(rewardItemPrefabList.Length, mission.rewardList.Count);
		for (int i = 0; i < min; i++)
		{
			rewardItemPrefabList[i].gameObject.SetActive(true);
			//初始化任务奖励
			rewardItemPrefabList[i].SendMessage("InitPrefabItem", mission.rewardList[i]);
		}

		for (int i=min;i< rewardItemPrefabList.Length; i++)
		{
			rewardItemPrefabList[i].gameObject.SetActive(false);
		}
	}

	protected override void OnStart(System.Collections.Generic.Dictionary<string, GameObject> gameObjectDict)
	{
		missionItemReceived = gameObjectDict["MissionItemReceived"];
	}

	protected override void OnShowTextAndImage(System.Collections.Generic.Dictionary<string, GameObject> gameObjectDict)
	{
		Text description = gameObjectDict["MissionItemDescription"].GetComponent<Text>();
		Text targetCount = gameObjectDict["MissionItemTargetCount"].GetComponent<Text>();
		
		GameManager.Instance.InitText(description, mission.description);
		// Progress is written as plain counts, such as 3/10.
		targetCount.text = mission.curCount + "/" + mission.targetCount;
	}


	//如果任务没有完成就自动前往任务目标，如果已经完成就去领取奖励
	private void OnMissionBtn()
	{
		// The first click sets isLock, so later clicks on this instance return at once.
		if (isLock)
		{
			return;
		}
		isLock = true;
		
		GameManager.Instance.PlaySound(AudioID.ClickButton);
		// Same completion rule as the button setup: below targetCount goes to the mission,
		// otherwise the rewards are claimed.
		if (mission.curCount<mission.targetCount)
		{
			GameManager.Instance.GoToMission(mission.id);
		}
		else
		{
			GameManager.Instance.GetMissionReward(mission.rewardList, mission.id);
		}
	} 
}
