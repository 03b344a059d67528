/*
 * Runs the pre-run screen for endless mode: it shows gold and diamonds, lets the player pick props
 * with toggles, and lists endless boxes with a fast-open prompt. Picking a prop the player has
 * none of reserves its gold cost in tempGold, while picking an owned prop reserves one unit in
 * tempCount. Both reservations feed the displayed gold, the counts, the price colours and the
 * masks. The picked indices are handed to GameManager when the run starts, and gold, diamond and
 * shop events are subscribed in Start and removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PrepareFrameWrapper : GuiFrameWrapper
{
    /// <summary>
    /// Diamond price of the box whose fast-open tip was shown last; FastOpenBuyBtn passes it on,
    /// and it stays 0 until ShowFastOpenBoxTip runs.
    /// </summary>
    int fastOpenBoxDiamond = 0;

    /// <summary>
    /// Gold set aside for selected props the player owns none of; the displayed gold is TotalGold
    /// minus this amount.
    /// </summary>
    int tempGold;
    /// <summary>
    /// Per-prop count of owned units set aside by selected toggles; it is indexed by toggle
    /// position, so toggle indices must stay below its length of 4.
    /// </summary>
    int[] tempCount;

    //GameObject
    GameObject fastOpenBoxTipBg;

    //Text
    Text fastOpenBoxTip;
    Text FastOpenBoxDiamond_Text;
    Text goldCount_Text;
    Text diamondCount_Text;

    //int
    List<int> propIndexList;

    //Toggle
    List<Toggle> propToggleList;

    //EndlessBoxItem
    List<EndlessBoxItem> endlessBoxItemList;

    void Start()
    {
        id = GuiFrameID.PrepareFrameWrapper;
        InitGui();

        // Allocated before the refreshes below, which read it.
        tempCount = new int[4];

        RefreshGold();
        RefreshDiamond();

        GameManager.Instance.onGoldChanged += RefreshGold;
        GameManager.Instance.onDiamondChanged += RefreshDiamond;
        GameManager.Instance.onShopInfoChanged += RefreshEndlessBoxInfo;

        // The true argument includes inactive children. A toggle's position in this list is its
        // prop index for GetPropInfo, GetTotalPropCount and tempCount.
        propToggleList = new List<Toggle>(GetComponentsInChildren<Toggle>(true));
        endlessBoxItemList = new List<EndlessBoxItem>(GetComponentsInChildren<EndlessBoxItem>(true));

        propIndexList = new List<int>();

        RefreshPropToggleInfo();
        RefreshEndlessBoxInfo();
    }

    void OnDestroy()
    {
        GameManager.Instance.onShopInfoChanged -= RefreshEndlessBoxInfo;
        GameManager.Instance.onGoldChanged -= RefreshGold;
        GameManager.Instance.onDiamondChanged -= RefreshDiamond;
    }

    protected override void OnStart(Dictionary<string, GameObject> gameObjectDict)
    {
        //GameObject
        fastOpenBoxTipBg = gameObjectDict["FastOpenBoxTipBg"];

        //Text
        fastOpenBoxTip = gameObjectDict["FastOpenBoxTip"].GetComponent<Text>();
        FastOpenBoxDiamond_Text = gameObjectDict["FastOpenBoxDiamond_Text"].GetComponent<Text>();
        goldCount_Text = gameObjectDict["GoldCount_Text"].GetComponent<Text>();
        diamondCount_Text = gameObjectDict["DiamondCount_Text"].GetComponent<Text>();
    }

    protected override void OnShowTextAndImage(Dictionary<string, GameObject> gameObjectDict)
    {
        //Text
        Text startRunBtn_Text = gameObjectDict["StartRunBtn_Text"].GetComponent<Text>();
        Text prepareContentTitle = gameObjectDict["PrepareContentTitle"].GetComponent<Text>();
        Text endlessBoxTip = gameObjectDict["EndlessBoxTip"].GetComponent<Text>();
        Text fastOpenAdvBtn_Text = gameObjectDict["FastOpenAdvBtn_Text"].GetComponent<Text>();
        Text fastOpenBuyBtn_Text = gameObjectDict["FastOpenBuyBtn_Text"].GetComponent<Text>();

        GameManager.Instance.InitText(startRunBtn_Text, "Text_00092");
        GameManager.Instance.InitText(prepareContentTitle, "Text_00093");
        GameManager.Instance.InitText(endlessBoxTip, "Text_00095");
        GameManager.Instance.InitText(fastOpenAdvBtn_Text, "Text_00018");
        GameManager.Instance.InitText(fastOpenBuyBtn_Text, "Text_00017");
    }

    protected override void OnButtonClick(Button btn)
    {
        base.OnButtonClick(btn);

        bool isPlaySound = false;

        switch (btn.name)
        {
            case "StartRunBtn":
                // Hands over this list object itself, not a copy; it holds one index per selected
                // toggle.
                GameManager.Instance.PropIndexList = propIndexList;
                GameManager.Instance.GoToParkour();
                break;
            case "CloseTip":
                fastOpenBoxTipBg.SetActive(false);
                GameManager.Instance.PlaySound(AudioID.Back);
                isPlaySound = true;
                break;
            case "FastOpenAdvBtn":
                GameManager.Instance.FastOpenBoxWithAdv();
                fastOpenBoxTipBg.SetActive(false);
                break;
            case "FastOpenBuyBtn":
                GameManager.Instance.FastOpenBoxWithDiamond(fastOpenBoxDiamond);
                fastOpenBoxTipBg.SetActive(false);
                break;
            case "DiamondDetailBg":
                ShopFrameWrapper.shopType = ShopType.Diamond;
                GameManager.Instance.SwitchWrapper(GuiFrameID.ShopFrameWrapper);
                break;
            case "GoldDetailBg":
                ShopFrameWrapper.shopType = ShopType.Gold;
                GameManager.Instance.SwitchWrapper(GuiFrameID.ShopFrameWrapper);
                break;
            // A click on a prop's mask, which covers a prop that can't be picked, only shows a
            // tip.
            case "InvincibleToggleMask":
            case "GoldToggleMask":
            case "ScoreToggleMask":
            case "SprintToggleMask":
                GameManager.Instance.ShowCommonTip("Text_00033");
                break;
            case "Back2Main":
                GameManager.Instance.SwitchWrapper(GuiFrameID.Null);
                GameManager.Instance.PlaySound(AudioID.Back);
                isPlaySound = true;
                break;
            default:
                MyDebug.LogYellow("Can not find Button: " + btn.name);
                break;
        }

        if (!isPlaySound)
        {
            GameManager.Instance.PlaySound(AudioID.ClickButton);
        }
    }

    /// <summary>
    /// Whether a prop counts as owned is checked again on each click. With a count of 0 and a cost
    /// of 100, selecting moves 100 into tempGold and deselecting takes it back out. With a count of
    /// 2, selecting raises tempCount to 1, so the label shows 1 left.
    /// </summary>
    protected override void OnToggleClick(Toggle tgl)
    {
        base.OnToggleClick(tgl);

        int index = propToggleList.IndexOf(tgl);
        int cost = GameManager.Instance.GetPropInfo(index).cost;
        int count = GameManager.Instance.GetTotalPropCount(index);

        if (tgl.isOn)
        {
            propIndexList.Add(index);
            if (count <= 0)
            {
                tempGold += cost;
            }
            else
            {
                tempCount[index]++;
            }
        }
        else
        {
            // Remove drops only the first matching index.
            propIndexList.Remove(index);
            if (count <= 0)
            {
                tempGold -= cost;
            }
            else
            {
                tempCount[index]--;
            }
        }

        // Gold is redrawn before the toggles because both read the same remaining gold for price
        // colours and masks.
        RefreshGold();
        RefreshPropToggleInfo();
    }

    void RefreshGold()
    {
        // This is a preview only: with TotalGold 500 and tempGold 200 the label shows 300, while
        // TotalGold itself is not changed here.
        GameManager.Instance.InitText(goldCount_Text, (GameManager.Instance.TotalGold - tempGold).ToString());
    }

    void RefreshDiamond()
    {
        GameManager.Instance.InitText(diamondCount_Text, GameManager.Instance.TotalDiamond.ToString());
    }

    void RefreshPropToggleInfo()
    {
        for (int i = 0; i < propToggleList.Count; i++)
        {
            // Count_Text is optional and checked for null, but Price_Text, its Outline and Mask
            // are used without a check, so every toggle needs them.
            Text count = CommonTool.GetComponentContainsName<Text>(propToggleList[i].gameObject, "Count_Text");
            Text price = CommonTool.GetComponentContainsName<Text>(propToggleList[i].gameObject, "Price_Text");
            GameObject mask = CommonTool.GetGameObjectContainsName(propToggleList[i].gameObject, "Mask");

            int totalCount = GameManager.Instance.GetTotalPropCount(i);
            if (count)
            {
                GameManager.Instance.InitText(count, "Text_00013");
                // The localized text serves as a format string and is filled with the owned count
                // minus the units already reserved.
                count.text = string.Format(count.text, totalCount - tempCount[i]);
            }

            int curCost = GameManager.Instance.GetPropInfo(i).cost;
            price.text = curCost.ToString();
            Outline outline = price.GetComponent<Outline>();
            // The outline turns red when the price is above the remaining gold and is blue
            // otherwise.
            outline.effectColor = (curCost > GameManager.Instance.TotalGold - tempGold ? Color.red : new Color(62f / 255f, 132f / 255f, 1f));

            // The mask appears only when the player owns none of the prop, can't afford it from
            // the remaining gold, and the toggle is off, so a selected prop can always be
            // deselected.
            mask.SetActive((totalCount <= 0 && curCost > GameManager.Instance.TotalGold - tempGold && !propToggleList[i].isOn));
        }
    }

    void RefreshEndlessBoxInfo()
    {
        // Items are paired with entries by position, so the box list needs at least as many
        // entries as there are items.
        EndlessBoxList endlessBoxList = GameManager.Instance.PlayerEndlessBoxList;
        for (int i = 0; i < endlessBoxItemList.Count; i++)
        {
            // Each item gets ShowFastOpenBoxTip as its callback for reporting the diamond price to
            // show.
            endlessBoxItemList[i].InitEndlessBox(endlessBoxList.list[i], i, new System.Action<int>(ShowFastOpenBoxTip));
        }
    }

    void ShowFastOpenBoxTip(int diamond)
    {
        fastOpenBoxDiamond = diamond;
        fastOpenBoxTipBg.SetActive(true);
        GameManager.Instance.InitText(fastOpenBoxTip, "Text_00014");
        // For example, a price of 30 shows "X30".
        FastOpenBoxDiamond_Text.text = "X" + diamond;
    }
}
