using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Fills a shop row's title from the string it is given; the icon, description and button text are
/// looked up in OnStart but not filled.
/// </summary>
public class ShopItem : GuiItem
{
    Image shopItemIcon;
    Text shopItemTitle;
    Text shopItemDescription;
    Text shopItemBtn_Text;

    protected override void InitPrefabItem(object data)
    {
        InitGui();

        // Data must be a string or null: null clears the title, and any other type throws
        // InvalidCastException.
        shopItemTitle.text = (string)data;
    }

    protected override void OnStart(Dictionary<string, GameObject> gameObjectDict)
    {
        shopItemIcon = gameObjectDict["ShopItemIcon"].GetComponent<Image>();
        shopItemTitle = gameObjectDict["ShopItemTitle"].GetComponent<Text>();
        shopItemBtn_Text = gameObjectDict["ShopItemBtn_Text"].GetComponent<Text>();
        shopItemDescription = gameObjectDict["ShopItemDescription"].GetComponent<Text>();
    }

    protected override void OnShowTextAndImage(Dictionary<string, GameObject> gameObjectDict)
    {

    }

    void OnShopBtn(BaseEventData data)
    {

    }
}
