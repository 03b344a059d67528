/*
 * Shows one reward with its goods icon, an "x" count and a short badge chosen by the reward's id.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RewardItem : GuiItem
{
    Reward reward;

    protected override void InitPrefabItem(object data)
    {
        // On data that is not a Reward, the method returns early and the item is left unbuilt.
        reward = data as Reward;
        if (reward == null)
        {
            return;
        }
        InitGui();
    }

    protected override void OnShowTextAndImage(Dictionary<string, GameObject> gameObjectDict)
    {
        Image icon = CommonTool.GetComponentContainsName<Image>(gameObject, "RewardIcon");

        Text icon_Text = CommonTool.GetComponentContainsName<Text>(gameObject, "RewardIcon_Text");
        Text count = CommonTool.GetComponentContainsName<Text>(gameObject, "RewardCount");

        // A count of 3 shows as "x3".
        count.text = "x" + reward.count;

        Goods goods = GameManager.Instance.GetGoods(reward.id);
        GameManager.Instance.InitImage(icon, goods.icon);

        // The numeric reward id is cast to RewardID, so the same number serves as both the goods
        // key above and the badge key here.
        switch ((RewardID)reward.id)
        {
            case RewardID.DoubleDiamond:
                icon_Text.text = "x2";
                break;
            case RewardID.DoubleGold:
                icon_Text.text = "x2";
                break;
            case RewardID.PropFlyFix:
                icon_Text.text = "400m";
                break;
            case RewardID.PropRewardFix:
                icon_Text.text = "+5%";
                break;
            case RewardID.PropScoreFix:
                icon_Text.text = "+5%";
                break;
            case RewardID.PropMagnetFix:
                icon_Text.text = "30s";
                break;
            default:
                // Any other reward id shows an empty badge.
                icon_Text.text = string.Empty;
                break;
        }
    }
}
