/*
 * Shows one food building on the playground and handles its level-up button. RefreshFoodBuilding
 * stores the level, fetches that level's cost info, redraws the two prices, and swaps the building
 * model. When the button is clicked, the item checks gold and bricks against that info. If either
 * runs short, it offers the matching shop. Otherwise it plays the effect and sound and passes the
 * level-up to GameManager.FoodBuildingLevelUp.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class FoodBuildingItem : PlaygroundBuildingItem
{
    public int buildingIndex;

    ParkBuildingInfo info;

    void Awake()
    {
        // The search includes inactive children, so the listener is attached even if the button
        // starts hidden.
        Button btn = GetComponentInChildren<Button>(true);
        if (btn)
        {
            btn.onClick.AddListener(OnFoodBuildingLevelUp);
        }
    }

    public void RefreshFoodBuilding(int level)
    {
        buildingLevel = level;

        // The info and prices are refreshed before the level-0 return, so an unbuilt building
        // still shows prices even though it gets no model.
        info = GameManager.Instance.GetFoodBuildingInfo(level);
        RefreshFoodBuildingPrice();

        if (level == 0)
        {
            return;
        }

        Canvas canvas = GetComponentInChildren<Canvas>(true);
        // The price canvas stays visible only below level 5: level 4 shows it and level 5 hides
        // it.
        canvas.gameObject.SetActive(level < 5);

        // 删除之前等级的模型
        if (transform.childCount > 2)
        {
            // Instantiate below adds the new model as the last child, and PlayEffect moves effects
            // to the front, so the last child is the model from the previous refresh. Destroy is
            // deferred, so the old model remains until the end of this frame.
            Destroy(transform.GetChild(transform.childCount - 1).gameObject);
        }

        UnityEngine.Object prefab = GameManager.Instance.GetFoodBuildingModel(buildingIndex, level);
        Instantiate(prefab, transform);
    }

    public void RefreshFoodBuildingPrice()
    {
        if (info != null)
        {
            Text goldPriceText = CommonTool.GetComponentContainsName<Text>(gameObject, "GoldPrice");
            Text brickPriceText = CommonTool.GetComponentContainsName<Text>(gameObject, "BrickPrice");

            goldPriceText.text = info.goldCost.ToString();
            brickPriceText.text = info.brickCost.ToString();

            // Each price turns red when its stock is short; stock equal to the cost counts as
            // enough.
            goldPriceText.color = GameManager.Instance.TotalGold >= info.goldCost ? new Color(0.19607843f, 0.92941177f, 0.41960785f) : Color.red;
            brickPriceText.color = GameManager.Instance.TotalBrick >= info.brickCost ? new Color(0.19607843f, 0.92941177f, 0.41960785f) : Color.red;

            GameObject bricks = CommonTool.GetGameObjectContainsName(gameObject, "BrickPriceBg");
            // The brick price background is hidden when this level needs no bricks.
            bricks.SetActive(info.brickCost > 0);
        }
    }

    void OnFoodBuildingLevelUp()
    {
        // Gold is checked first, so when both are short only the gold shop is offered.
        if (GameManager.Instance.TotalGold < info.goldCost)
        {
            GameManager.Instance.ShowCommonTip("Text_00153", false, delegate
             {
                 ShopFrameWrapper.shopType = ShopType.Gold;
                 GameManager.Instance.SwitchWrapper(GuiFrameID.ShopFrameWrapper);
             });
        }
        else if (GameManager.Instance.TotalBrick < info.brickCost)
        {
            GameManager.Instance.ShowCommonTip("Text_00153", false, delegate
            {
                ShopFrameWrapper.shopType = ShopType.Furniture;
                GameManager.Instance.SwitchWrapper(GuiFrameID.ShopFrameWrapper);
            });
        }
        else
        {
            // The effect name is built from the index, for example "_Food3" for buildingIndex 3.
            PlayEffect("_Food" + buildingIndex);
            GameManager.Instance.PlaySound(AudioID.BuildingLevelUp);
            GameManager.Instance.FoodBuildingLevelUp(buildingIndex);
        }
    }
}
