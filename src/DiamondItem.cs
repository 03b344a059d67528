/*
 * Shop entry for one Diamond record. InitPrefabItem stores the record, calls InitGui, then sets
 * the button state and the promotion badge. OnShowTextAndImage fills the icon, title, two reward
 * descriptions and cost text from the same record. A click sends id 0 to the month-card purchase
 * and every other id to BuyDiamond with that id. The promotion fields are assigned only in OnStart
 * and are used right after InitGui in InitPrefabItem, so OnStart must have run by then.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DiamondItem : GuiItem
{
    /// <summary>
    /// Set by InitPrefabItem; OnShowTextAndImage and OnDiamondBtn read it without a null check.
    /// </summary>
    private Diamond diamond;
    private GameObject diamondItemPromotionImg;
    private Button diamondBtn;
    private Text diamondItemPromotionText;

    private void Awake()
    {
        // Takes the first Button found on this object or its children, so the prefab is expected
        // to hold one purchase button.
        diamondBtn = GetComponentInChildren<Button>();
        diamondBtn.onClick.AddListener(OnDiamondBtn);
    }

    protected override void InitPrefabItem(object data)
    {
        diamond = (Diamond)data;
        if (diamond == null)
        {
            return;
        }
        InitGui();

        if (diamond.id == 0)
        {
            // Record id 0 can be bought only while MonthCardRemainTime() is negative. For other
            // ids the button's interactable state is left as it was.
            diamondBtn.interactable = (GameManager.Instance.MonthCardRemainTime() < 0);
        }

        // Ids 0, 1, 3 and 6 show the badge, and ids 0 and 1 share one text key.
        var promotion = (diamond.id == 0 || diamond.id == 1 || diamond.id == 3 || diamond.id == 6);
        diamondItemPromotionImg.SetActive(promotion);
        if (promotion == true)
        {
            switch (diamond.id)
            {
                case 0:
                case 1: GameManager.Instance.InitText(diamondItemPromotionText, "Text_00147"); break;
                case 3: GameManager.Instance.InitText(diamondItemPromotionText, "Text_00148"); break;
                case 6: GameManager.Instance.InitText(diamondItemPromotionText, "Text_00149"); break;
            }
        }
    }

    protected override void OnStart(Dictionary<string, GameObject> gameObjectDict)
    {
        diamondItemPromotionImg = CommonTool.GetGameObjectContainsName(gameObject, "DiamondItemPromotionImg");
        diamondItemPromotionText = CommonTool.GetComponentContainsName<Text>(gameObject, "DiamondItemPromotionText");
    }

    protected override void OnShowTextAndImage(Dictionary<string, GameObject> gameObjectDict)
    {
        var diamondItemIcon = CommonTool.GetComponentContainsName<Image>(gameObject, "DiamondItemIcon");
        var diamondItemTitle = CommonTool.GetComponentContainsName<Text>(gameObject, "DiamondItemTitle");
        var diamondItemDescription01 = CommonTool.GetComponentContainsName<Text>(gameObject, "DiamondItemDescription01");
        var diamondItemDescription02 = CommonTool.GetComponentContainsName<Text>(gameObject, "DiamondItemDescription02");
        var diamondItemBtnText = CommonTool.GetComponentContainsName<Text>(gameObject, "DiamondItemBtn_Text");

        GameManager.Instance.InitImage(diamondItemIcon, diamond.icon);
        GameManager.Instance.InitText(diamondItemTitle, diamond.title);

        // Id 0 uses its own pair of format keys and every other id uses the shared pair. Each is
        // given one count, as {0}.
        var description01 = diamond.id == 0 ? GameManager.Instance.GetLanguage("Text_00105") : GameManager.Instance.GetLanguage("Text_00107");
        description01 = string.Format(description01, diamond.rewardNormalCount);

        var description02 = diamond.id == 0 ? GameManager.Instance.GetLanguage("Text_00106") : GameManager.Instance.GetLanguage("Text_00108");
        description02 = string.Format(description02, diamond.rewardGiftCount);

        GameManager.Instance.InitText(diamondItemDescription01, description01);
        GameManager.Instance.InitText(diamondItemDescription02, description02);
        Debug.Log("diamond.cost=====>" + diamond.cost);
        GameManager.Instance.InitText(diamondItemBtnText, diamond.cost);

        // Id 1 shows only the first description line.
        if (diamond.id == 1)
        {
            diamondItemDescription02.gameObject.SetActive(false);
        }
        // Resizes the icon to its sprite's pixel size after InitImage has assigned the sprite.
        diamondItemIcon.SetNativeSize();
    }

    private void OnDiamondBtn()
    {
        GameManager.Instance.PlaySound(AudioID.ClickButton);
        if (diamond.id == 0)
        {
            GameManager.Instance.BuyMonthCard();
        }
        else
        {
            GameManager.Instance.BuyDiamond(diamond.id);
        }
    }
}
