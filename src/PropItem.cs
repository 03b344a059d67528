/*
 * Shows one prop in the shop with its icon, title, owned count, description, price and effect
 * badge, and lets the player buy it with gold. The child components are looked up by name fragment
 * every time OnShowTextAndImage runs, so OnStart has nothing to do.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class PropItem : GuiItem
{
    private Prop prop;

    //按钮操作
    void Awake()
    {
        // Hooks the first Button found on this object or its children as the buy button.
        Button propBuyBtn = GetComponentInChildren<Button>();
        propBuyBtn.onClick.AddListener(OnPropBuy);
    }

    protected override void InitPrefabItem(object data)
    {
        prop = data as Prop;
        // On data that is not a Prop, the method returns early and the item is left unbuilt.
        if (prop == null)
        {
            return;
        }
        InitGui();
    }

    protected override void OnStart(Dictionary<string, GameObject> gameObjectDict)
    {

    }

    protected override void OnShowTextAndImage(Dictionary<string, GameObject> gameObjectDict)
    {
        Image propIcon = CommonTool.GetComponentContainsName<Image>(gameObject, "PropItemIcon");
        Text propTitle = CommonTool.GetComponentContainsName<Text>(gameObject, "PropItemTitle");
        Text propDescription01 = CommonTool.GetComponentContainsName<Text>(gameObject, "PropItemDescription01");
        Text propDescription02 = CommonTool.GetComponentContainsName<Text>(gameObject, "PropItemDescription02");
        Text propItemBtn_Text = CommonTool.GetComponentContainsName<Text>(gameObject, "PropItemBtn_Text");
        Text propItemIcon_Text = CommonTool.GetComponentContainsName<Text>(gameObject, "PropItemIcon_Text");

        Goods goods = GameManager.Instance.GetGoods(prop.rewardID);
        GameManager.Instance.InitImage(propIcon, goods.icon);
        GameManager.Instance.InitText(propTitle, prop.title);
        GameManager.Instance.InitText(propDescription01, "Text_00006");  
        int totalCount = GameManager.Instance.GetTotalPropCount(prop.id);
        // The localized text is loaded first and then used as a format string, with the count
        // wrapped in a rich-text tag. A count of 3 puts "<color=red>3</color>" into the first
        // placeholder.
        propDescription01.text = string.Format(propDescription01.text, "<color=red>" + totalCount + "</color>");
        GameManager.Instance.InitText(propDescription02, prop.summary);
        GameManager.Instance.InitText(propItemBtn_Text, prop.cost.ToString());
        // Props outside these four ids keep whatever badge text the prefab already has.
        switch (prop.id)
        {
            case PropID.FlyFix:
                propItemIcon_Text.text = "400m";
                break;
            case PropID.RewardFix:
                propItemIcon_Text.text = "+5%";
                break;
            case PropID.ScoreFix:
                propItemIcon_Text.text = "+5%";
                break;
            case PropID.MagnetFix:
                propItemIcon_Text.text = "30s";
                break;
        }
    }

    void OnPropBuy()
    {
        // The check uses a strict greater-than, so with cost 100 and 100 gold the purchase goes
        // ahead.
        if (prop.cost > GameManager.Instance.TotalGold)
        {
            GameManager.Instance.ShowCommonTip("Text_00033");
            return;
        }
        GameManager.Instance.PlaySound(AudioID.ClickButton);
        GameManager.Instance.BuyProp(prop.id);
    }
    
}
