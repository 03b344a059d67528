/*
 * Shows one fun building on the playground, following the same flow as the food building item.
 * RefreshFunBuilding stores the level, fetches the fun-building cost info, redraws the prices, and
 * replaces the model. The button checks gold and then bricks, and it either offers the matching
 * shop or plays the effect and calls GameManager.FunBuildingLevelUp. It differs in two ways: the
 * brick price is hidden through an Image found by name, and building 2 chooses its effect by its
 * current level.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class FunBuildingItem : PlaygroundBuildingItem
{
    public int buildingIndex;

    ParkBuildingInfo info;

    void Awake()
    {
        // The search includes inactive children, so a button that starts hidden still gets the
        // listener.
        Button btn = GetComponentInChildren<Button>(true);
        if (btn)
        {
            btn.onClick.AddListener(OnFunBuildingLevelUp);
        }
    }

    public void RefreshFunBuilding(int level)
    {
        buildingLevel = level;

        // The info is set before the level-0 return, so prices show even when no model is spawned.
        info = GameManager.Instance.GetFunBuildingInfo(level);
        RefreshFunBuildingPrice();

        if (level == 0)
        {
            return;
        }

        Canvas canvas = GetComponentInChildren<Canvas>(true);
        // The price canvas is shown only for levels below 5.
        canvas.gameObject.SetActive(level < 5);

        // 删除之前等级的模型
        if (transform.childCount > 2)
        {
            // New models are added as the last child and effects are moved to the front, so the
            // last child here is the previous model; Destroy removes it at the end of the frame.
            Destroy(transform.GetChild(transform.childCount - 1).gameObject);
        }

        UnityEngine.Object prefab = GameManager.Instance.GetFunBuildingModel(buildingIndex, level);
        Instantiate(prefab, transform);
    }

    public void RefreshFunBuildingPrice()
    {
        if (info != null)
        {
            Text goldPriceText = CommonTool.GetComponentContainsName<Text>(gameObject, "GoldPrice");
            Text brickPriceText = CommonTool.GetComponentContainsName<Text>(gameObject, "BrickPrice");

            goldPriceText.text = info.goldCost.ToString();
            brickPriceText.text = info.brickCost.ToString();

            // A price is drawn in red only when the matching stock is below its cost; equal stock
            // counts as enough.
            goldPriceText.color = GameManager.Instance.TotalGold >= info.goldCost ? new Color(0.19607843f, 0.92941177f, 0.41960785f) : Color.red;
            brickPriceText.color = GameManager.Instance.TotalBrick >= info.brickCost ? new Color(0.19607843f, 0.92941177f, 0.41960785f) : Color.red;

            // If no Image is returned under that name, the null check skips this step; otherwise
            // the Image is hidden when the level costs no bricks.
            Image bricks = CommonTool.GetComponentContainsName<Image>(gameObject, "BrickPrice");
            if (bricks)
                bricks.gameObject.SetActive(info.brickCost > 0);
        }
    }

    void OnFunBuildingLevelUp()
    {
        // Gold is checked before bricks, so a shortage of both leads to the gold shop.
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
            string effect = string.Empty;
            // buildingLevel still holds the level from the last refresh, which is the level before
            // this upgrade. Building 2 at level 0 gets "_Fun2_Down" and at higher levels gets
            // "_Fun2_Up"; every other index uses "_Fun" plus the index, for example "_Fun1".
            if (buildingIndex != 2)
            {
                effect = "_Fun" + buildingIndex;
            }
            else if (buildingLevel > 0)
            {
                effect = "_Fun2_Up";
            }
            else
            {
                effect = "_Fun2_Down";
            }

            PlayEffect(effect);
            GameManager.Instance.PlaySound(AudioID.BuildingLevelUp);
            GameManager.Instance.FunBuildingLevelUp(buildingIndex);
        }
	}
}
