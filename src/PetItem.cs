/*
 * Shows one pet skill row with its level pips and an upgrade button, using the pet selected by
 * GrowUpFrameWrapper.curIndex. InitPrefabItem stores the skill info, builds the GUI, and caches
 * the owned pet count and the upgrade price. OnLevelUpBtn later checks these cached values before
 * it asks GameManager to upgrade the skill. OnStart collects the text fields and the pip images,
 * and OnShowTextAndImage fills in the icons and the per-skill description.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PetItem : GuiItem
{
    /// <summary>
    /// Owned count and upgrade price are cached here by InitPrefabItem and read by OnLevelUpBtn
    /// without being fetched again.
    /// </summary>
    private int total;
    private int need;
    private PetSkillInfo info;

    private Text ownCount;
    private Text levelUpBtn_Text;
    private List<Image> levelBgList;
    private List<Image> levelOnList;

    //按钮操作
    void Awake()
    {
        // Hooks the first Button found on this object or its children, so the upgrade button must
        // come first in the hierarchy.
        Button levelUpBtn = GetComponentInChildren<Button>();
        levelUpBtn.onClick.AddListener(OnLevelUpBtn);
    }

    protected override void InitPrefabItem(object data)
    {
        info = data as PetSkillInfo;
        // On data that is not a PetSkillInfo, the method returns before InitGui, so nothing is
        // built and info stays null.
        if (info == null)
        {
            return;
        }

        //升级显示
        InitGui();
        total = GameManager.Instance.GetTotalPetCount(GrowUpFrameWrapper.curIndex);
        // The price depends only on the current level, so it is the cost of the next upgrade.
        need = GameManager.Instance.GetPetSkillPrice(info.curLevel);
        string text = GameManager.Instance.GetLanguage("Text_00031");
        //明细
        GameManager.Instance.InitText(ownCount, string.Format(text, total));
        GameManager.Instance.InitText(levelUpBtn_Text, need.ToString());
        //等级
        for (int i = 0; i < levelBgList.Count; i++)
            levelBgList[i].gameObject.SetActive(i < info.maxLevel);
        for (int i = 0; i < levelOnList.Count; i++)
            levelOnList[i].gameObject.SetActive(i < info.curLevel);
    }

    void OnLevelUpBtn()
    {
        // The max-level check comes first, so a maxed skill shows the max tip even when the player
        // lacks the funds.
        if (info.curLevel >= info.maxLevel)
        {
            GameManager.Instance.ShowCommonTip(GameManager.Instance.GetLanguage("Text_22214"));
            MyDebug.LogYellow("Max!");
        }
        else if (total < need)
        {
            GameManager.Instance.ShowCommonTip(GameManager.Instance.GetLanguage("Text_22213"));
            MyDebug.LogYellow("Not Enough!!");
        }
        else
            GameManager.Instance.LevelUpPetSkill(GrowUpFrameWrapper.curIndex, info.id);
    }

    protected override void OnStart(Dictionary<string, GameObject> gameObjectDict)
    {
        ownCount = gameObjectDict["OwnCount"].GetComponent<Text>();
        levelUpBtn_Text = gameObjectDict["LevelUpBtn_Text"].GetComponent<Text>();

        // The pip lists are collected by name fragment, so every background and lit pip must have
        // "LevelBg" or "LevelOn" in its name.
        levelBgList = CommonTool.GetComponentsContainName<Image>(gameObject, "LevelBg");
        levelOnList = CommonTool.GetComponentsContainName<Image>(gameObject, "LevelOn");
    }

    protected override void OnShowTextAndImage(Dictionary<string, GameObject> gameObjectDict)
    {
        //icon
        Image icon = gameObjectDict["Icon"].GetComponent<Image>();
        //商品
        PetInfo petInfo = GameManager.Instance.GetPetInfo(GrowUpFrameWrapper.curIndex);
        // The upgrade button shows the pet's goods icon only when both the pet and its goods are
        // found; otherwise it keeps its current image.
        if (petInfo != null)
        {
            Goods goods = GameManager.Instance.GetGoods(petInfo.petID);
            if (goods != null)
            {
                Image buttonImage = gameObjectDict["LevelUpBtn_Img"].GetComponent<Image>();
                GameManager.Instance.InitImage(buttonImage, goods.icon);
            }
        }

        //升级描述
        Text description = gameObjectDict["Level_Description"].GetComponent<Text>();
        // Reads info.id, so info must be set before this runs. Skill ids outside these five leave
        // the icon and description unchanged.
        switch (info.id)
        {
            case ItemClipID.ClipDoubleGold:
                GameManager.Instance.InitImage(icon, "Image_00100");
                GameManager.Instance.InitText(description, "Text_00026");
                break;
            case ItemClipID.ClipDoubleScore:
                GameManager.Instance.InitImage(icon, "Image_00101");
                GameManager.Instance.InitText(description, "Text_00027");
                break;
            case ItemClipID.ClipInvincible:
                GameManager.Instance.InitImage(icon, "Image_00102");
                GameManager.Instance.InitText(description, "Text_00028");
                break;
            case ItemClipID.ClipMagnet:
                GameManager.Instance.InitImage(icon, "Image_00103");
                GameManager.Instance.InitText(description, "Text_00029");
                break;
            case ItemClipID.ClipFly:
                GameManager.Instance.InitImage(icon, "Image_00104");
                GameManager.Instance.InitText(description, "Text_00030");
                break;
        }

        //等级
        for (int i = 0; i < levelBgList.Count; i++)
        {
            // Indexes levelOnList by the count of levelBgList, so the two lists are expected to
            // have the same length.
            GameManager.Instance.InitImage(levelBgList[i], "Image_00000");
            GameManager.Instance.InitImage(levelOnList[i], "Image_00000");
        }
    }
}
