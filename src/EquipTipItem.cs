/*
 * Draws one row of an equipment tip: the skill icon, the level bars and the equipment name.
 * InitPrefabItem is fed either by the suit tip list or by EquipItem's part tip. It reads
 * CurEquipID, which EquipItem sets before opening the tip. The row matching CurEquipID gets a
 * pulsing name; equipped rows get one name colour and all other rows another.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 装备提示
/// </summary>
public class EquipTipItem : GuiItem
{
	private GameObject plusBg;

	private EquipInfo info;
	private Text equipName;

	private List<Image> levelBgList;
	private List<Image> levelOnList;

	protected override void InitPrefabItem(object data)
	{
		info = (EquipInfo)data;

		// Null data returns before anything is drawn.
		if (info==null)
		{
			return;
		}
		InitGui();

		RefreshEquipName();
		RefreshLevel();
	}

	protected override void OnStart(Dictionary<string, GameObject> gameObjectDict)
	{
		plusBg = gameObjectDict["PlusBg"];
		equipName = gameObjectDict["EquipName"].GetComponent<Text>();
		levelBgList = CommonTool.GetComponentsContainName<Image>(gameObject, "LevelBg");
		levelOnList = CommonTool.GetComponentsContainName<Image>(gameObject, "LevelOn");
	}

	protected override void OnShowTextAndImage(Dictionary<string, GameObject> gameObjectDict)
	{
		GameObject skillIconTextGameObject = gameObjectDict["SkillIcon_Text"];
		skillIconTextGameObject.SetActive(info.skillID == 0 || info.skillID == 1);

		Image skillIconImg = gameObjectDict["SkillIconImg"].GetComponent<Image>();
		// Skill IDs outside 0 to 4 keep the prefab's icon.
		switch (info.skillID)
		{
			case 0:
				GameManager.Instance.InitImage(skillIconImg, "Image_00100");
				break;
			case 1:
				GameManager.Instance.InitImage(skillIconImg,"Image_00101");
				break;
			case 2:
				GameManager.Instance.InitImage(skillIconImg,"Image_00102");
				break;
			case 3:
				GameManager.Instance.InitImage(skillIconImg,"Image_00103");
				break;
			case 4:
				GameManager.Instance.InitImage(skillIconImg,"Image_00104");
				break;
		}
	}

	//改变进度条
	private void RefreshLevel()
	{
		//显示所需升级条
		for (int i = 0; i < levelBgList.Count; i++)
		{
			// Uses the same bar scheme as EquipItem's card, but draws at once without the frame
			// wait and queries the suit state for each row.
			levelBgList[i].gameObject.SetActive((i < info.maxSkillLevel + info.maxSuitLevel));
		}
		for (int i = 0; i < levelOnList.Count; i++)
		{
			levelOnList[i].gameObject.SetActive(i<info.curSkillLevel+info.curSuitLevel);
		}

		bool isEquipAllSuit = GameManager.Instance.IsEquipAllSuit(info.suitID);
		if (isEquipAllSuit)
		{
			//如果拥有套装 图标就都点亮
			for(int i=0;i< info.maxSkillLevel + info.maxSuitLevel; i++)
			{
				GameManager.Instance.InitImage(levelBgList[i],"Image_00111");
			}
			//已经达到的级别都点亮
			for (int i=0;i< info.curSkillLevel + info.curSuitLevel; i++)
			{
				GameManager.Instance.InitImage(levelOnList[i],"Image_00112");
			}
		}
		else
		{
			//如果不拥有套装 只点亮技能等级的背景
			for(int i = 0; i < info.maxSkillLevel; i++)
			{
				GameManager.Instance.InitImage(levelBgList[i], "Image_00111");
			}
			//套装等级的背景
			for (int i = info.maxSkillLevel; i < info.maxSkillLevel + info.maxSuitLevel; i++)
			{
				GameManager.Instance.InitImage(levelBgList[i], "Image_00110");
			}

			//已经达到的级别都点亮
			for (int i = 0; i < info.curSkillLevel; i++)
			{
				GameManager.Instance.InitImage(levelOnList[i], "Image_00112");
			}
			for (int i = info.curSkillLevel; i < info.curSkillLevel + info.curSuitLevel; i++)
			{
				GameManager.Instance.InitImage(levelOnList[i], "Image_00113");
			}
		}
		//给加号选择它的位置
		plusBg.SetActive(info.suitID >= 0);
		// The plus is moved to sibling index maxSkillLevel even when it is hidden for standalone
		// parts.
		plusBg.transform.SetSiblingIndex(info.maxSkillLevel);
	}

	//刷新装备名称
	private void RefreshEquipName()
	{
		GameManager.Instance.InitText(equipName, info.name);

		// Equipped rows and the row whose icon was tapped take the first colour; all others take
		// the second.
		if (info.isEquip || info.equipID == GameManager.Instance.CurEquipID)
		{
			equipName.color = new Color(0.16862746f, 0.6392157f, 0.105882354f);
		}
		else
		{
			equipName.color = new Color(0.44705883f, 0.44705883f, 0.44705883f);
		}

		if (info.equipID == GameManager.Instance.CurEquipID)
		{
			// Stopped by name first so that a repeated refresh leaves only one pulse running; the
			// string form matches how it was started.
			StopCoroutine("TweenAlpha");
			StartCoroutine("TweenAlpha");
		}
	}

	private IEnumerator TweenAlpha()
	{
		//让内容刷新
		yield return null;
		// Keeps the RGB chosen in RefreshEquipName and varies only alpha.
		Color  tempColor = equipName.color;
		//如果物体可见则一直执行
		while (gameObject.activeInHierarchy)
		{
			//PingPong 使它达到最大值然后往回走
			tempColor.a = Mathf.PingPong(Time.time, 1f) + 0.2f;
			// Alpha is PingPong(Time.time, 1) + 0.2, which swings between 0.2 and 1.2; at
			// Time.time 1.5, PingPong gives 0.5 and alpha is 0.7.
			equipName.color = tempColor;
			yield return null;
		}

		tempColor.a = 1f;
		equipName.color = tempColor;
	}
}
