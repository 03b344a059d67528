/*
 * Fills a gold pack card from a Gold item and buys the pack with diamonds when its button is
 * clicked; BuyGold is called only when the cost does not exceed TotalDiamond.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 金币物品，主要是点击出现弹出窗的金币
/// </summary>
public class GoldItem : GuiItem
{
	private Gold gold;
	private void Awake()
	{
		Button btn = GetComponentInChildren<Button>();
		btn.onClick.AddListener(OnGoldBuy);
	}

	protected override void InitPrefabItem(object data)
	{
		gold = (Gold)data;

		if (gold==null)
		{
			return;
		}
		InitGui();
	}

	/// <summary>
	/// Nothing is cached here; OnShowTextAndImage looks up its components by name whenever it runs.
	/// </summary>
	protected override void OnStart(System.Collections.Generic.Dictionary<string, GameObject> gameObjectDict)
	{
		
	}

	protected override void OnShowTextAndImage(System.Collections.Generic.Dictionary<string, GameObject> gameObjectDict)
	{
		Image icon = CommonTool.GetComponentContainsName<Image>(gameObject,"GoldItemIcon");
		Text title = CommonTool.GetComponentContainsName<Text>(gameObject,"GoldItemTitle");
		Text description = CommonTool.GetComponentContainsName<Text>(gameObject,"GoldItemDescription");
		Text goldItemBtn_Text = CommonTool.GetComponentContainsName<Text>(gameObject,"GoldItemBtn_Text");

		GameManager.Instance.InitImage(icon, gold.icon);
		GameManager.Instance.InitText(title, gold.title);
		string des = GameManager.Instance.GetLanguage("Text_00109");
		// The reward count fills the placeholder of the Text_00109 format.
		des = string.Format(des,gold.rewardCount);
		GameManager.Instance.InitText(description, des);
		GameManager.Instance.InitText(goldItemBtn_Text, gold.cost.ToString());
		// Resizes the icon to its sprite after the sprite is set.
		icon.SetNativeSize();
	}

	//计算购买花费
	private void OnGoldBuy()
	{
		// A cost equal to TotalDiamond is allowed; a failed check shows the tip without playing
		// the click sound.
		if (gold.cost > GameManager.Instance.TotalDiamond)
		{
			//如果花费大于所拥有的钻石，则弹出窗显示
			GameManager.Instance.ShowCommonTip("Text_00034");
			return;
		}

		GameManager.Instance.PlaySound(AudioID.ClickButton);
		GameManager.Instance.BuyGold(gold.id);
	}


}
