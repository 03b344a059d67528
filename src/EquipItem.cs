/*
 * Fills one equipment card from an EquipInfo and handles its icon and upgrade buttons.
 * InitPrefabItem reads the owned count (total) and the price for the combined skill and suit level
 * (need), and writes both to the card. It then draws the level bars one frame later. IsRedPoint
 * and OnLevelUpBtn apply the same level caps and the same total-versus-need test, so the marker
 * tracks whether a click would upgrade. Tapping the icon stores the equipment as GameManager's
 * CurEquipID and opens the shared detail window, placed at the icon's corner, with either the suit
 * tip list or a single part tip; InitDetailWin must have supplied that window first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// 装备物品
/// </summary>
public class EquipItem : GuiItem
{
	/// <summary>
	/// Owned count from GetTotalSkillCount for this skill; an upgrade goes ahead only when total
	/// &gt;= need.
	/// </summary>
	private int total;
	private int need;
	/// <summary>
	/// Whether the whole suit is equipped, read once per InitPrefabItem; it raises the upgrade cap
	/// from maxSkillLevel to maxSkillLevel + maxSuitLevel and decides how the bars are coloured.
	/// </summary>
	private bool isEquipAllSuit;

	private GameObject plusBg;
	/// <summary>
	/// Shared detail window handed in through InitDetailWin; it holds both tip panels, and only one
	/// of them is shown at a time.
	/// </summary>
	private GameObject detailWin;
	private GameObject growUpEquipTip_Suit;
	private GameObject growUpEquipTip_Part;
	private GameObject equipRedPoint;

	private EquipInfo info;

	private Text ownCount;
	private Text levelUpBtn_Text;
	private Image equipIcon;

	/// <summary>
	/// Bar backgrounds and filled bars, found by name; RefreshLevelCoroutine indexes them up to the
	/// max and current combined levels, so each list needs at least maxSkillLevel + maxSuitLevel
	/// entries.
	/// </summary>
	private List<Image> levelBgList;
	private List<Image> levelOnList;
	
	private void Awake()
	{
		//给装备图标添加方法
		Button equipTipBtn = CommonTool.GetComponentContainsName<Button>(gameObject,"EquipIcon_");
		equipTipBtn.onClick.AddListener(OnEquipTipBtn);

		//给升级按钮添加方法
		Button levelUpBtn = CommonTool.GetComponentContainsName<Button>(gameObject, "LevelUpBtn");
		levelUpBtn.onClick.AddListener(OnLevelUpBtn);
	}

	protected override void InitPrefabItem(object data)
	{
		info = (EquipInfo)data;
		// Null data returns before anything is drawn, leaving the card's earlier content.
		if (info==null)
		{
			return;
		}

		InitGui();
		
		total = GameManager.Instance.GetTotalSkillCount(info.skillID);
		// The price is looked up by the combined level; curSkillLevel 2 and curSuitLevel 1 look up
		// the price for 3.
		need = GameManager.Instance.GetEquipSkillPrice(info.curSkillLevel + info.curSuitLevel);

		//物品拥有
		string ownCountStr = GameManager.Instance.GetLanguage("Text_00031");
		GameManager.Instance.InitText(ownCount, string.Format(ownCountStr,total));
		GameManager.Instance.InitText(levelUpBtn_Text, need.ToString());

		//装备图标随数据变化，所以图片不放在预制物上面
		GameManager.Instance.InitImage(equipIcon, info.icon);

		//判断是否拥有该组合，如果该组合拥有，则需要点亮满级的升级条
		isEquipAllSuit = GameManager.Instance.IsEquipAllSuit(info.suitID);

		//控制进度条
		RefreshLevel();

		// Set only after isEquipAllSuit, total and need are assigned, because IsRedPoint reads all
		// three.
		equipRedPoint.SetActive(IsRedPoint);
	}

	protected override void InitDetailWin(GameObject detailWin)
	{
		this.detailWin = detailWin;
		growUpEquipTip_Suit = CommonTool.GetGameObjectByName(detailWin, "GrowUpEquipTip_Suit");
		growUpEquipTip_Part = CommonTool.GetGameObjectByName(detailWin, "GrowUpEquipTip_Part");
	}

	protected override void OnStart(Dictionary<string, GameObject> gameObjectDict)
	{
		ownCount = CommonTool.GetComponentContainsName<Text>(gameObject,"OwnCount");
		levelUpBtn_Text = CommonTool.GetComponentContainsName<Text>(gameObject, "LevelUpBtn_Text");
		equipIcon = CommonTool.GetComponentContainsName<Image>(gameObject, "EquipIcon_");
		equipRedPoint = CommonTool.GetGameObjectContainsName(gameObject, "EquipRedPoint");
		plusBg = CommonTool.GetGameObjectContainsName(gameObject, "PlusBg");

		levelBgList = CommonTool.GetComponentsContainName<Image>(gameObject, "LevelBg");
		levelOnList = CommonTool.GetComponentsContainName<Image>(gameObject, "LevelOn");
	}

	protected override void OnShowTextAndImage(Dictionary<string, GameObject> gameObjectDict)
	{
		Image skillIcon = CommonTool.GetComponentContainsName<Image>(gameObject,"SkillIcon");
		Image levelUpBtn_Img = CommonTool.GetComponentContainsName<Image>(gameObject,"LevelUpBtn_Img");
		Text level_Description = CommonTool.GetComponentContainsName<Text>(gameObject,"Level_Description");

		GameObject levelUpBtn_Img_Text = CommonTool.GetGameObjectContainsName(gameObject, "LevelUpBtn_Img_Text");
		GameObject skillIcon_Text = CommonTool.GetGameObjectContainsName(gameObject, "SkillIcon_Text");

		// The extra text objects appear only for skill IDs 0 and 1.
		levelUpBtn_Img_Text.SetActive(info.skillID == 0 || info.skillID == 1);
		skillIcon_Text.SetActive(info.skillID == 0 || info.skillID == 1);


		string itemName = GameManager.Instance.GetLanguage(info.name);
		string descriptionStr = null;

		// Skill IDs 0 to 4 pick an icon pair and a description key; any other ID keeps the prefab
		// images and leaves descriptionStr null, which the concatenation below turns into an empty
		// description.
		switch (info.skillID)
		{
			case 0:
				GameManager.Instance.InitImage(skillIcon, "Image_00100");
				GameManager.Instance.InitImage(levelUpBtn_Img, "Image_00105");
				descriptionStr = GameManager.Instance.GetLanguage("Text_00026");
				break;
			case 1:
				GameManager.Instance.InitImage(skillIcon, "Image_00101");
				GameManager.Instance.InitImage(levelUpBtn_Img, "Image_00106");
				descriptionStr = GameManager.Instance.GetLanguage("Text_00027");
				break;
			case 2:
				GameManager.Instance.InitImage(skillIcon, "Image_00102");
				GameManager.Instance.InitImage(levelUpBtn_Img, "Image_00107");
				descriptionStr = GameManager.Instance.GetLanguage("Text_00028");
				break;
			case 3:
				GameManager.Instance.InitImage(skillIcon, "Image_00103");
				GameManager.Instance.InitImage(levelUpBtn_Img, "Image_00108");
				descriptionStr = GameManager.Instance.GetLanguage("Text_00029");
				break;
			case 4:
				GameManager.Instance.InitImage(skillIcon, "Image_00104");
				GameManager.Instance.InitImage(levelUpBtn_Img, "Image_00109");
				descriptionStr = GameManager.Instance.GetLanguage("Text_00030");
				break;
		}

		string str = "<size=50>" + itemName + ":</size><size=40>" + descriptionStr + "</size>";

		GameManager.Instance.InitText(level_Description, str);
	}

	//点击装备图标需要改变提示
	private void OnEquipTipBtn()
	{
		// Set before the tip is built so that EquipTipItem can pick out the row whose equipID
		// matches.
		GameManager.Instance.CurEquipID = info.equipID;
		detailWin.SetActive(true);
		// A suitID of 0 or more means the equipment belongs to a suit; a negative suitID marks a
		// standalone part.
		growUpEquipTip_Suit.SetActive(info.suitID>=0);
		growUpEquipTip_Part.SetActive(info.suitID<0);
		if (info.suitID>=0)
		{
			RefreshSuitTip();
		}
		else
		{
			RefreshPartTip();
		}
	}
	
	//点击升级按钮实现功能
	private void OnLevelUpBtn()
	{
		GameManager.Instance.PlaySound(AudioID.ClickButton);
		// For a suit piece with maxSkillLevel 3 and maxSuitLevel 2, the cap is 3 while the suit is
		// incomplete, and reaching it shows Text_00122. Once the whole suit is equipped, the cap
		// becomes 5, and reaching it shows Text_00037.
		if (info.suitID>=0)
		{
			//如果拥有的是套装
			bool isEquipAllSuit = GameManager.Instance.IsEquipAllSuit(info.suitID);
			if (isEquipAllSuit)
			{
				//如果满级了就不能升级了
				if (info.curSkillLevel + info.curSuitLevel >= info.maxSkillLevel + info.maxSuitLevel)
				{
					GameManager.Instance.ShowCommonTip("Text_00037");
				}
				else if (total < need)
				{
					//否则如果碎片不足的时候提示碎片不足
					GameManager.Instance.ShowCommonTip("Text_00038");
				}
				else
				{
					//升级成功，播放升级特效
					GameObject effect = GameManager.Instance.GetEffect(EffectID.LevelUp, string.Empty);
					// The effect is spawned at a fixed world position before the level-up request;
					// the card itself is not redrawn here.
					UnityEngine.Object.Instantiate(effect, new Vector3(0f, -401f, 3f), Quaternion.identity);
					GameManager.Instance.LevelUpEquipSkill(info.equipID,info.skillID);
				}
			}
			else
			{
				if (info.curSkillLevel < info.maxSkillLevel)
				{
					if (total < need)
					{
						//否则如果碎片不足的时候提示碎片不足
						GameManager.Instance.ShowCommonTip("Text_00038");
					}
					else
					{
						//升级装备技能
						GameObject effect = GameManager.Instance.GetEffect(EffectID.LevelUp, string.Empty);
						UnityEngine.Object.Instantiate(effect, new Vector3(0f, -401f, 3f), Quaternion.identity);
						GameManager.Instance.LevelUpEquipSkill(info.equipID,info.skillID);
					}
				}
				else
				{
					GameManager.Instance.ShowCommonTip("Text_00122");
				}
			}
		}
		else
		{
			//如果需要升级的装备为单个装备
			if (info.curSkillLevel >= info.maxSkillLevel)
			{
				// Standalone parts have no suit levels, so maxSkillLevel alone is their cap.
				GameManager.Instance.ShowCommonTip("Text_00037");
			}
			else if (total < need)
			{
				//否则提示碎片不足
				GameManager.Instance.ShowCommonTip("Text_00038");
			}
			else
			{
				GameObject effect = GameManager.Instance.GetEffect(EffectID.LevelUp, string.Empty);
				UnityEngine.Object.Instantiate(effect, new Vector3(0f, -401f, 3f), Quaternion.identity);
				GameManager.Instance.LevelUpEquipSkill(info.equipID,info.skillID);
			}
		}
	}

	//装备升级显示升级条
	private void RefreshLevel()
	{
		// Runs as a coroutine so the bars are set one frame after InitPrefabItem.
		StartCoroutine(RefreshLevelCoroutine());
	}

	private IEnumerator RefreshLevelCoroutine()
	{
		//等待一帧
		yield return null;
		//显示所需升级条
		for (int i=0;i<levelBgList.Count;i++)
		{
			// Example: with maxSkillLevel 3, maxSuitLevel 2, curSkillLevel 2 and curSuitLevel 0,
			// background bars 0 to 4 and filled bars 0 and 1 are shown, and list entries past
			// these counts are hidden.
			levelBgList[i].gameObject.SetActive((i< info.maxSkillLevel + info.maxSuitLevel));
		}
		//显示已经点亮升级条
		for (int i=0;i<levelOnList.Count;i++)
		{
			levelOnList[i].gameObject.SetActive((i< info.curSkillLevel + info.curSuitLevel));
		}
		//刷新升级条着色
		//如果该套装已全部装备
		if (isEquipAllSuit)
		{
			//所有升级进度条都使用同一种颜色
			for (int i=0;i< info.maxSkillLevel + info.maxSuitLevel;i++)
			{
				// A complete suit colours every background and filled bar with the skill images,
				// with no split at maxSkillLevel.
				GameManager.Instance.InitImage(levelBgList[i], "Image_00111");
			}
			for (int i=0;i< info.curSkillLevel + info.curSuitLevel;i++)
			{
				GameManager.Instance.InitImage(levelOnList[i], "Image_00112");
			}
		}
		else
		{
			//技能等级与套装等级的进度条使用不同颜色
			for (int i = 0; i < info.maxSkillLevel; i++)
			{
				// With the suit incomplete, the same example gives backgrounds 0 to 2 the skill
				// image and 3 to 4 the suit image.
				GameManager.Instance.InitImage(levelBgList[i], "Image_00111");
			}
			for (int i = info.maxSkillLevel; i < info.maxSkillLevel + info.maxSuitLevel; i++)
			{
				GameManager.Instance.InitImage(levelBgList[i], "Image_00110");
			}

			for (int i = 0; i < info.curSkillLevel; i++)
			{
				GameManager.Instance.InitImage(levelOnList[i], "Image_00112");
			}
			// Filled bars past curSkillLevel stand for suit levels and take the second filled
			// image.
			for (int i = info.curSkillLevel; i < info.curSkillLevel + info.curSuitLevel; i++)
			{
				GameManager.Instance.InitImage(levelOnList[i], "Image_00113");
			}
		}
		//控制进度条上面加号出现的位置
		plusBg.SetActive(info.suitID >= 0);
		// The plus moves to sibling position maxSkillLevel, which is 3 in the example.
		if (info.suitID >= 0)
		{
			//把加号移动到下标为 info.maxSkillLevel 的位置
			plusBg.transform.SetSiblingIndex(info.maxSkillLevel);
		}
	}

	//改变装备提示
	private void RefreshSuitTip()
	{
		//得到装备图标矩形框
		RectTransform rt = equipIcon.GetComponent<RectTransform>();
		//得到图片边界最大x坐标，最小y坐标
		Vector3 max = equipIcon.transform.TransformPoint(rt.rect.max.x, rt.rect.min.y, 0f);
		//得到套装提示的矩形框
		RectTransform suitTipRT = growUpEquipTip_Suit.GetComponent<RectTransform>();
		// Converts the icon's bottom-right corner from world space into the detail window's local
		// space, so the tip opens beside the tapped card.
		suitTipRT.localPosition = detailWin.transform.InverseTransformPoint(max);
		//套装名称显示
		Text suitName = CommonTool.GetComponentByName<Text>(growUpEquipTip_Suit, "GrowUpEquipSuitName");
		//获取套装信息
		List<EquipInfo> suitInfo = GameManager.Instance.GetSuitInfo(info.suitID);
		string format = GameManager.Instance.GetLanguage("Text_00032");
		string suitNameStr = GameManager.Instance.GetLanguage(info.suitName);
		//已装备的数量
		int equipCount = suitInfo.FindAll(x => x.isEquip == true).Count;
		GameManager.Instance.InitText(suitName, string.Format(format, suitNameStr, equipCount));
		//装备提示
		ArrayList suitInfoArrayList = new ArrayList(suitInfo);
		InfiniteList suitTipList = CommonTool.GetComponentByName<InfiniteList>(growUpEquipTip_Suit, "GrowUpEquipTipGrid");
		suitTipList.InitList(suitInfoArrayList, "EquipTipItem", null, null, false, false, true);
	}
	//改变部件提示
	private void RefreshPartTip()
	{
		RectTransform rt = equipIcon.GetComponent<RectTransform>();
		Vector3 max = equipIcon.transform.TransformPoint(rt.rect.max.x, rt.rect.min.y, 0f);
		
		RectTransform partTipRT = growUpEquipTip_Part.GetComponent<RectTransform>();
		partTipRT.localPosition = detailWin.transform.InverseTransformPoint(max);

		EquipTipItem tipItem = growUpEquipTip_Part.GetComponentInChildren<EquipTipItem>();
		// SendMessage reaches the protected InitPrefabItem by name, so the single tip shows this
		// equipment's own levels.
		tipItem.SendMessage("InitPrefabItem", info);
	}

	//是否拥有红色感叹号提示
	private bool IsRedPoint
	{
		get
		{
			// Mirrors the caps in OnLevelUpBtn but uses the isEquipAllSuit field from the last
			// InitPrefabItem; total 5, need 4 and curSkillLevel 2 below maxSkillLevel 3 give true.
			if (info.suitID >= 0)
			{
				//是否该套装的所有装备都拥有
				if (isEquipAllSuit)
				{
					//如果都拥有，当前等级小于最大等级且碎片足够，
					//也就是说可以升级
					if (info.curSkillLevel+info.curSuitLevel < info.maxSkillLevel + info.maxSuitLevel && total >= need)
					{
						return true;
					}
				}
				else
				{
					if (info.curSkillLevel < info.maxSkillLevel && total >= need)
					{
						return true;
					}
				}
			}
			else
			{
				if (info.curSkillLevel < info.maxSkillLevel && total >= need)
				{
					return true;
				}
			}

			return false;
		}
	}
}
