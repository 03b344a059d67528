/*
 * Fitting-room entry for one piece of equipment. InitPrefabItem takes an EquipInfo, renames the
 * GameObject to its equipID, copies the price and toggles the owned mark, buy button and equipped
 * mark. OnShowTextAndImage fills in the name, price, icon and currency icon. InitDetailWin
 * receives a detail window, which the press handlers open and close and fill with either the full
 * suit list or this single part. Buying checks the gold or diamond balance first and asks for
 * confirmation before BuyEquip runs and the price is deducted.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Equip : GuiItem
{
    private EquipInfo info;
    private GameObject detailWin;
    private GameObject fittingRoomEquipTip_Suit;
    private GameObject fittingRoomEquipTip_Part;
    private GameObject own;
    private GameObject equipOn;
    private GameObject equipBuyBtn;
    public int price;

    private void Awake()
    {
        var buyButton = CommonTool.GetComponentContainsName<Button>(gameObject, "EquipBuyBtn");
        buyButton.onClick.AddListener(OnEquipBuyBtn);
    }

    protected override void InitPrefabItem(object data)
    {
        info = (EquipInfo)data;
        if (info == null) return;
        // Gives the GameObject the equipID as its name, e.g. "305".
        name = info.equipID.ToString();
        // Copied from info.price on each InitPrefabItem.
        price = info.price;
        InitGui();
        // The owned mark and the buy button are mutually exclusive; the equipped mark depends only
        // on isEquip.
        own.SetActive(info.unlock);
        equipBuyBtn.SetActive(!info.unlock);
        equipOn.SetActive(info.isEquip);
    }

    protected override void InitDetailWin(GameObject detailWin)
    {
        this.detailWin = detailWin;
        fittingRoomEquipTip_Suit = CommonTool.GetGameObjectByName(detailWin, "FittingRoomEquipTip_Suit");
        fittingRoomEquipTip_Part = CommonTool.GetGameObjectByName(detailWin, "FittingRoomEquipTip_Part");
    }

    protected override void OnStart(Dictionary<string, GameObject> gameObjectDict)
    {
        own = CommonTool.GetGameObjectContainsName(gameObject, "Own");
        equipOn = CommonTool.GetGameObjectContainsName(gameObject, "EquipOn");
        equipBuyBtn = CommonTool.GetGameObjectContainsName(gameObject, "EquipBuyBtn");
    }

    protected override void OnShowTextAndImage(Dictionary<string, GameObject> gameObjectDict)
    {
        var equipName = CommonTool.GetComponentContainsName<Text>(gameObject, "Name");
        var equipPrice = CommonTool.GetComponentContainsName<Text>(gameObject, "Price");
        var equipIcon = CommonTool.GetComponentContainsName<Image>(gameObject, "Icon_");
        var ownImg = CommonTool.GetComponentContainsName<Image>(gameObject, "Own");
        var currencyIconImg = CommonTool.GetComponentContainsName<Image>(gameObject, "CurrencyIcon");

        GameManager.Instance.InitText(equipName, info.name);
        GameManager.Instance.InitText(equipPrice, info.price.ToString());
        GameManager.Instance.InitImage(equipIcon, info.icon);
        // priceType selects the goods record whose icon is shown as the currency.
        var goods = GameManager.Instance.GetGoods(info.priceType);
        GameManager.Instance.InitImage(ownImg, "Image_00150");
        GameManager.Instance.InitImage(currencyIconImg, goods.icon);
    }

    private void OnEquipOnBtn()
    {
        if (detailWin.activeSelf && GameManager.Instance.CurEquipID == info.equipID)
        {
            detailWin.SetActive(false);
            return;
        }
        GameManager.Instance.CurEquipID = info.equipID;

        if (info.skillID < 0) return;
        detailWin.SetActive(true);
        fittingRoomEquipTip_Suit.SetActive(info.suitID >= 0);
        fittingRoomEquipTip_Part.SetActive(info.suitID < 0);
        if (info.suitID >= 0) RefreshSuitTip();
        else RefreshPartTip();
    }

    private void OnEquipBuyBtn()
    {
        GameManager.Instance.PlaySound(AudioID.ClickButton);
        // priceType 0 is paid in gold and 1 in diamonds; any other value only logs.
        if (info.priceType == 0)
        {
            // The balance is checked here, but the purchase, the deduction and OnEquipChanged run
            // only when the confirmation tip's callback fires.
            if (GameManager.Instance.TotalGold < info.price)
            {
                GameManager.Instance.ShowCommonTip("Text_00033");
            }
            else
            {
                GameManager.Instance.ShowCommonTip("Text_00036", false, () =>
                {
                    GameManager.Instance.BuyEquip(info.equipID, false);
                    GameManager.Instance.TotalGold -= info.price;
                    GameManager.Instance.OnEquipChanged();
                }, null);
            }
        }
        else if (info.priceType == 1)
        {
            if (GameManager.Instance.TotalDiamond < info.price)
            {
                GameManager.Instance.ShowCommonTip("Text_00034");
            }
            else
            {
                GameManager.Instance.ShowCommonTip("Text_00036", false, () =>
                {
                    GameManager.Instance.BuyEquip(info.equipID, false);
                    GameManager.Instance.TotalDiamond -= info.price;
                    GameManager.Instance.OnEquipChanged();
                }, null);
            }
        }
        else
        {
            MyDebug.LogYellow("Money Type Error!");
        }
    }

    private void RefreshSuitTip()
    {
        var suitName = CommonTool.GetComponentByName<Text>(fittingRoomEquipTip_Suit, "FittingRoomEquipSuitName");
        // All pieces of this item's suit; the pieces with isEquip set are counted for the heading.
        var suitList = GameManager.Instance.GetSuitInfo(info.suitID);

        //InitSuitData
        var line1 = GameManager.Instance.GetLanguage("Text_00032");
        var line2 = GameManager.Instance.GetLanguage(info.suitName);
        var line3 = suitList.FindAll(x => x.isEquip == true).Count;
        // The format text is given the suit name as {0} and the count of equipped pieces as {1}.
        GameManager.Instance.InitText(suitName, string.Format(line1, line2, line3));

        //refresh Suit window
        var suitDetail = new ArrayList(suitList);

        var list = CommonTool.GetComponentByName<InfiniteList>(fittingRoomEquipTip_Suit, "FittingRoomEquipTipGrid");
        list.InitList(suitDetail, "EquipTipItem");
    }

    private void RefreshPartTip()
    {
        var detail = fittingRoomEquipTip_Part.GetComponentInChildren<EquipTipItem>();
        // SendMessage calls InitPrefabItem by name on the scripts of that object, which also
        // reaches a non-public method.
        detail.SendMessage("InitPrefabItem", info);
    }

    public void OnEquipClickDown()
    {
        Debug.Log("OnEquipClickDown");
        // Equipment with a negative skillID opens no detail window. A suitID of 0 or more shows
        // the suit list, and a negative one shows the single-part tip.
        if (info.skillID < 0) return;
        detailWin.SetActive(true);
        fittingRoomEquipTip_Suit.SetActive(info.suitID >= 0);
        fittingRoomEquipTip_Part.SetActive(info.suitID < 0);
        if (info.suitID >= 0) RefreshSuitTip();
        else RefreshPartTip();
    }

    public void OnEquipClickUp()
    {
        // Called on pointer up and when a drag starts moving, so the detail window is shown only
        // while the icon is held.
        detailWin.SetActive(false);
    }
    public void OnEquipClicked()
    {
        // A short tap only selects this item as the current equipment.
        GameManager.Instance.CurEquipID = info.equipID;
    }
}
