/*
 * Runs the shop screen. A toggle row switches between diamond, gold and prop item lists and a
 * treasure page holding a free box and endless boxes, while labels track gold, diamond and brick
 * totals. Start uses widgets cached by OnStart, subscribes to GameManager change and purchase
 * events, and switches on the tab stored in the static shopType. A toggle click sets
 * curToggleIndex and calls RefreshShopItem, which shows one page and pushes that page's shop data
 * into its items. OnDestroy removes every handler Start added.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ShopFrameWrapper : GuiFrameWrapper
{
    /// <summary>
    /// Index into shopToggleList of the tab switched on in Start; being static, it can be set
    /// before this frame exists and keeps its value across shop instances.
    /// </summary>
    public static int shopType = 0;

    /// <summary>
    /// Index of the tab being shown; -1 means none yet, so the first toggle switched on, even index
    /// 0, counts as a change and fills the page.
    /// </summary>
    int curToggleIndex = -1;
    /// <summary>
    /// Diamond price from the last ShowFastOpenBoxTip call, kept so the FastOpenBuyBtn click spends
    /// the same amount.
    /// </summary>
    int fastOpenBoxDiamond;

    GameObject shopTreasureBg;
    GameObject fastOpenBoxTipBg;
    GameObject fastOpenAdvBtnMask;
    GameObject shopMask;
    GameObject shopSwitchMask;

    GameObject shopDiamondScrollRect;
    GameObject shopGoldScrollRect;
    GameObject shopPropScrollRect;

    Text goldCount_Text;
    Text diamondCount_Text;
    Text brickCount_Text;
    Text fastOpenBoxTip;
    Text FastOpenBoxDiamond_Text;

    ToggleGroup shopToggleGroup;

    FreeBoxItem freeBoxItem;

    List<Toggle> shopToggleList;
    List<EndlessBoxItem> endlessBoxItemList;
    List<DiamondItem> diamondItemList;
    List<GoldItem> goldItemList;
    List<PropItem> propItemList;

    private void Start()
    {
        this.id = GuiFrameID.ShopFrameWrapper;

        // The lines below read fields that only OnStart assigns, such as shopTreasureBg and
        // shopToggleGroup, so OnStart has to have run once InitGui returns.
        this.InitGui();

        // Each subscription has a matching removal in OnDestroy; without it the handlers would
        // keep targeting this frame after it is destroyed.
        GameManager.Instance.onGoldChanged += RefreshGold;
        GameManager.Instance.onDiamondChanged += RefreshDiamond;
        GameManager.Instance.onBrickChanged += RefreshBrick;
        GameManager.Instance.onShopInfoChanged += RefreshShopItem;
        GameManager.Instance.onShopItemBuySucceeded += ShowSuccessTip;
        GameManager.Instance.onShopItemBuyFailed += ShowFailTip;
        GameManager.Instance.onShopMaskShow += ShowShopMask;

        // The change events only fire on later changes, so the three counters are filled once
        // here.
        this.RefreshGold();
        this.RefreshDiamond();
        this.RefreshBrick();

        // The true arguments include inactive children, which matters because shopTreasureBg is
        // hidden whenever another tab is shown.
        this.freeBoxItem = this.shopTreasureBg.GetComponentInChildren<FreeBoxItem>(true);
        this.endlessBoxItemList = new List<EndlessBoxItem>(this.shopTreasureBg.GetComponentsInChildren<EndlessBoxItem>(true));

        // Each list holds the components under that scroll rect whose object names contain the
        // prefix; RefreshShopItem pairs entry i of a list with entry i of the shop data.
        this.diamondItemList = CommonTool.GetComponentsContainName<DiamondItem>(this.shopDiamondScrollRect, "DiamondItem_");
        this.goldItemList = CommonTool.GetComponentsContainName<GoldItem>(this.shopGoldScrollRect, "GoldItem_");
        this.propItemList = CommonTool.GetComponentsContainName<PropItem>(this.shopPropScrollRect, "PropItem_");

        this.shopToggleList = new List<Toggle>(this.shopToggleGroup.GetComponentsInChildren<Toggle>(true));
        // All toggles are cleared first so that only the shopType toggle ends up on.
        this.shopToggleGroup.SetAllTogglesOff();
        // shopType must be a valid index; with four toggles 0 to 3 are allowed, and 3 opens the
        // treasure page because it is the last.
        this.shopToggleList[ShopFrameWrapper.shopType].isOn = true;
    }

    void OnDestroy()
    {
        GameManager.Instance.onGoldChanged -= RefreshGold;
        GameManager.Instance.onDiamondChanged -= RefreshDiamond;
        GameManager.Instance.onBrickChanged -= RefreshBrick;
        GameManager.Instance.onShopInfoChanged -= RefreshShopItem;
        GameManager.Instance.onShopItemBuySucceeded -= ShowSuccessTip;
        GameManager.Instance.onShopItemBuyFailed -= ShowFailTip;
        GameManager.Instance.onShopMaskShow -= ShowShopMask;
    }

    protected override void OnStart(Dictionary<string, GameObject> gameObjectDict)
    {
        this.shopTreasureBg = gameObjectDict["ShopTreasureBg"];
        this.fastOpenBoxTipBg = gameObjectDict["FastOpenBoxTipBg"];
        this.fastOpenAdvBtnMask = gameObjectDict["FastOpenAdvBtnMask"];
        this.shopMask = gameObjectDict["ShopMask"];
        this.shopSwitchMask = gameObjectDict["ShopSwitchMask"];

        this.shopDiamondScrollRect = gameObjectDict["ShopDiamondScrollRect"];
        this.shopGoldScrollRect = gameObjectDict["ShopGoldScrollRect"];
        this.shopPropScrollRect = gameObjectDict["ShopPropScrollRect"];

        this.goldCount_Text = gameObjectDict["GoldCount_Text"].GetComponent<Text>();
        this.diamondCount_Text = gameObjectDict["DiamondCount_Text"].GetComponent<Text>();
        this.brickCount_Text = gameObjectDict["BrickCount_Text"].GetComponent<Text>();
        this.fastOpenBoxTip = gameObjectDict["FastOpenBoxTip"].GetComponent<Text>();
        this.FastOpenBoxDiamond_Text = gameObjectDict["FastOpenBoxDiamond_Text"].GetComponent<Text>();

        this.shopToggleGroup = gameObjectDict["ShopToggleGroup"].GetComponent<ToggleGroup>();


        // A non-empty string saved under "Pay_" plus the user id marks an order recorded as
        // unfinished. It is passed to SDKManager.CheckOrder, whose callback grants diamonds.
        var orderId = PlayerPrefs.GetString("Pay_"+GameManager.Instance.UserID, string.Empty);
        Debug.Log(" 检查到 payid ==="+orderId);
        if(!string.IsNullOrEmpty(orderId)){
            Debug.Log("检查到 有未完成的订单........"+ orderId);
            SDKManager.Instance.CheckOrder(orderId, (err)=>{

                // The callback does not read err; it takes the product id saved under "productid"
                // and gets the reward count from GetDiamondById for that id.
                var id = PlayerPrefs.GetInt("productid");
                Diamond target = GameManager.Instance.GetDiamondById(id);
                // Id 0 pays out through DiamondMatchCardSuccessCallBack and every other id through
                // DiamondSuccessCallBack, both with the same rewardTotalCount.
                if(id == 0){
                    GameManager.Instance.DiamondMatchCardSuccessCallBack(target.rewardTotalCount);
                }else{
                    GameManager.Instance.DiamondSuccessCallBack(target.rewardTotalCount);
                }
            });

        }

    }

    protected override void OnShowTextAndImage(Dictionary<string, GameObject> gameObjectDict)
    {
        Text fastOpenAdvBtn_Text = gameObjectDict["FastOpenAdvBtn_Text"].GetComponent<Text>();
        Text fastOpenBuyBtn_Text = gameObjectDict["FastOpenBuyBtn_Text"].GetComponent<Text>();
        Text shopMask_Text = gameObjectDict["ShopMask_Text"].GetComponent<Text>();
        Text shopTitle = gameObjectDict["ShopTitle"].GetComponent<Text>();
        Text shopToggle_Diamond_Text = gameObjectDict["ShopToggle_Diamond_Text"].GetComponent<Text>();
        Text shopToggle_Gold_Text = gameObjectDict["ShopToggle_Gold_Text"].GetComponent<Text>();
        Text shopToggle_Tool_Text = gameObjectDict["ShopToggle_Tool_Text"].GetComponent<Text>();
        Text shopToggle_Treasure_Text = gameObjectDict["ShopToggle_Treasure_Text"].GetComponent<Text>();
        Text brickBoxTitle = gameObjectDict["BrickBoxTitle"].GetComponent<Text>();
        Text brickBoxDetail = gameObjectDict["BrickBoxDetail"].GetComponent<Text>();
        Text freeBoxTitle = gameObjectDict["FreeBoxTitle"].GetComponent<Text>();
        Text freeBoxDetail = gameObjectDict["FreeBoxDetail"].GetComponent<Text>();
        Text freeBoxGetBtn_Text = gameObjectDict["FreeBoxGetBtn_Text"].GetComponent<Text>();
        Text freeBoxAdvBtn_Text = gameObjectDict["FreeBoxAdvBtn_Text"].GetComponent<Text>();
        Text endlessBoxTitle = gameObjectDict["EndlessBoxTitle"].GetComponent<Text>();
        Text endlessBoxTip = gameObjectDict["EndlessBoxTip"].GetComponent<Text>();

        // Text ids go unchanged to GameManager.InitText; FastOpenAdvBtn_Text and
        // FreeBoxAdvBtn_Text share one id.
        GameManager.Instance.InitText(fastOpenAdvBtn_Text, "Text_00018");
        GameManager.Instance.InitText(fastOpenBuyBtn_Text, "Text_00017");
        GameManager.Instance.InitText(shopMask_Text, "Text_00019");
        GameManager.Instance.InitText(shopTitle, "Text_00051");
        GameManager.Instance.InitText(shopToggle_Diamond_Text, "Text_00052");
        GameManager.Instance.InitText(shopToggle_Gold_Text, "Text_00053");
        GameManager.Instance.InitText(shopToggle_Tool_Text, "Text_00054");
        GameManager.Instance.InitText(shopToggle_Treasure_Text, "Text_00055");
        GameManager.Instance.InitText(brickBoxTitle, "Text_00096");
        GameManager.Instance.InitText(brickBoxDetail, "Text_00097");
        GameManager.Instance.InitText(freeBoxTitle, "Text_00059");
        GameManager.Instance.InitText(freeBoxDetail, "Text_00098");
        GameManager.Instance.InitText(freeBoxAdvBtn_Text, "Text_00018");
        GameManager.Instance.InitText(freeBoxGetBtn_Text, "Text_00021");
        GameManager.Instance.InitText(endlessBoxTitle, "Text_00099");
        GameManager.Instance.InitText(endlessBoxTip, "Text_00095");
    }

    protected override void OnButtonClick(Button btn)
    {
        base.OnButtonClick(btn);

        // Set by the two close buttons, which play the Back sound themselves, so the ClickButton
        // sound at the end is skipped for them.
        bool isBackBtn = false;

        switch (btn.name)
        {
            case "CloseShop":
                // When the run or fitting-room wrapper is active, only this frame is destroyed and
                // time scale goes back to 1; otherwise SwitchWrapper(GuiFrameID.Null) closes it.
                if (GameManager.Instance.IsWrapperActive(GuiFrameID.RunFrameWrapper)
                    || GameManager.Instance.IsWrapperActive(GuiFrameID.FittingRoomFrameWrapper))
                {
                    Destroy(this.gameObject);
                    Time.timeScale = 1;
                    // onFittingRoomChanged is null when nothing subscribed, so it is checked
                    // before invoking.
                    if (GameManager.Instance.onFittingRoomChanged != null)
                    {
                        GameManager.Instance.onFittingRoomChanged();
                    }
                }
                else
                {
                    GameManager.Instance.SwitchWrapper(GuiFrameID.Null);
                }

                GameManager.Instance.PlaySound(AudioID.Back);
                isBackBtn = true;
                break;
            case "FreeBoxAdvBtn":
                GameManager.Instance.SeeFreeBoxAdv();
                break;
            case "FreeBoxGetBtn":
                GameManager.Instance.GetFreeBoxRewards();
                break;
            case "BrickBoxBtn":
                // BuyBrickBox(true) runs from the delegate passed to ShowCommonTip, not directly
                // on this click.
                GameManager.Instance.ShowCommonTip("Text_00100", false, delegate
                {
                    GameManager.Instance.BuyBrickBox(true);
                });
                break;
            case "CloseTip":
                this.fastOpenBoxTipBg.SetActive(false);
                GameManager.Instance.PlaySound(AudioID.Back);
                isBackBtn = true;
                break;
            case "FastOpenAdvBtn":
                GameManager.Instance.FastOpenBoxWithAdv();
                this.fastOpenBoxTipBg.SetActive(false);
                break;
            case "FastOpenBuyBtn":
                // Spends the price stored by the last ShowFastOpenBoxTip call, so the tip has to
                // have been shown first.
                GameManager.Instance.FastOpenBoxWithDiamond(this.fastOpenBoxDiamond);
                this.fastOpenBoxTipBg.SetActive(false);
                break;

            // The three detail backgrounds jump to a tab by index: 0 for diamonds, 1 for gold, and
            // 3, which is the treasure page when there are four toggles.
            case "DiamondDetailBg":
                this.shopToggleGroup.SetAllTogglesOff();
                this.shopToggleList[0].isOn = true;
                break;
            case "GoldDetailBg":
                this.shopToggleGroup.SetAllTogglesOff();
                this.shopToggleList[1].isOn = true;
                break;
            case "BrickDetailBg":
                this.shopToggleGroup.SetAllTogglesOff();
                this.shopToggleList[3].isOn = true;
                break;
            default:
                MyDebug.LogYellow("Can not find Button: " + btn.name);
                break;
        }

        if (!isBackBtn)
        {
            GameManager.Instance.PlaySound(AudioID.ClickButton);
        }
    }

    protected override void OnToggleClick(Toggle tgl)
    {
        base.OnToggleClick(tgl);

        // Events for a toggle switching off are ignored; only a toggle turning on can change the
        // page.
        if (!tgl.isOn)
        {
            return;
        }

        int toggleIndex = this.shopToggleList.IndexOf(tgl);

        // Re-selecting the tab already shown returns early, so the page is not rebuilt and the
        // switch mask does not flash.
        if (this.curToggleIndex == toggleIndex)
        {
            return;
        }

        this.curToggleIndex = toggleIndex;

        this.StartCoroutine(this.ShowShopSwitchMask());

        this.RefreshShopItem();
    }

    /// <summary>
    /// Keeps shopSwitchMask active for two frames after a tab change, then hides it again.
    /// </summary>
    IEnumerator ShowShopSwitchMask()
    {
        this.shopSwitchMask.SetActive(true);
        yield return null;
        yield return null;
        this.shopSwitchMask.SetActive(false);
    }

    void RefreshShopItem()
    {
        // The treasure page is the last toggle, not a fixed index; with four toggles,
        // curToggleIndex 3 shows shopTreasureBg and hides all three scroll rects.
        this.shopTreasureBg.SetActive(this.curToggleIndex == this.shopToggleList.Count - 1);
        this.shopDiamondScrollRect.SetActive(this.curToggleIndex == 0);
        this.shopGoldScrollRect.SetActive(this.curToggleIndex == 1);
        this.shopPropScrollRect.SetActive(this.curToggleIndex == 2);

        if (this.curToggleIndex == this.shopToggleList.Count - 1)
        {
            this.RefreshFreeBoxInfo();
            this.RefreshEndlessBoxInfo();
        }
        else
        {
            // GetShopData takes the tab index. Each list is then filled entry by entry, so
            // shopData needs at least as many entries as that tab's item list, or shopData[i]
            // throws.
            ArrayList shopData = GameManager.Instance.GetShopData(this.curToggleIndex);

            switch (this.curToggleIndex)
            {
                case 0:
                    for (int i = 0; i < this.diamondItemList.Count; ++i)
                    {
                        // SendMessage calls InitPrefabItem with entry i on the item's GameObject,
                        // so the item's own components decide how the entry is read.
                        this.diamondItemList[i].SendMessage("InitPrefabItem", shopData[i]);
                    }
                    break;

                case 1:
                    for (int i = 0; i < this.goldItemList.Count; ++i)
                    {
                        this.goldItemList[i].SendMessage("InitPrefabItem", shopData[i]);
                    }
                    break;

                case 2:
                    for (int i = 0; i < this.propItemList.Count; ++i)
                    {
                        this.propItemList[i].SendMessage("InitPrefabItem", shopData[i]);
                    }
                    break;
            }
        }
    }

    void RefreshGold()
    {
        this.goldCount_Text.text = GameManager.Instance.TotalGold.ToString();
    }

    void RefreshDiamond()
    {
        this.diamondCount_Text.text = GameManager.Instance.TotalDiamond.ToString();
    }

    void RefreshBrick()
    {
        this.brickCount_Text.text = GameManager.Instance.TotalBrick.ToString();
    }

    void ShowSuccessTip()
    {
        // Both purchase results hide shopMask, which ShowShopMask raised on onShopMaskShow, before
        // showing the result tip.
        this.shopMask.SetActive(false);
        GameManager.Instance.ShowCommonTip("Text_00056");
    }

    void ShowFailTip()
    {
        this.shopMask.SetActive(false);
        GameManager.Instance.ShowCommonTip("Text_00057");
    }

    void ShowShopMask()
    {
        this.shopMask.SetActive(true);
    }

    void RefreshFreeBoxInfo()
    {
        this.freeBoxItem.InitFreeBox();
    }

    void RefreshEndlessBoxInfo()
    {
        EndlessBoxList playerEndlessBoxList = GameManager.Instance.PlayerEndlessBoxList;

        for (int i = 0; i < this.endlessBoxItemList.Count; i++)
        {
            // Box i gets entry i of PlayerEndlessBoxList.list, its own index, and
            // ShowFastOpenBoxTip as the callback that opens the fast-open tip with a price.
            this.endlessBoxItemList[i].InitEndlessBox(playerEndlessBoxList.list[i], i, this.ShowFastOpenBoxTip);
        }
    }

    void ShowFastOpenBoxTip(int diamond)
    {
        this.fastOpenBoxDiamond = diamond;

        this.fastOpenBoxTipBg.SetActive(true);
        // The ad button's mask turns on once FastEndlessBoxCount reaches 4: a count of 3 leaves
        // the ad choice open, and 4 covers it.
        this.fastOpenAdvBtnMask.SetActive(GameManager.Instance.FastEndlessBoxCount >= 4);
        GameManager.Instance.InitText(this.fastOpenBoxTip, "Text_00014");
        // A price of 30 is shown as X30.
        this.FastOpenBoxDiamond_Text.text = "X" + diamond.ToString();
    }
}
