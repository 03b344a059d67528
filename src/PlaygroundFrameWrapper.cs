/*
 * Drives the main playground screen. It fills its UI references and shows gold, diamond, brick and
 * coefficient values plus the construction progress of the current park. It keeps those values
 * current by subscribing to GameManager events in Start and removing the same handlers in
 * OnDestroy. Button clicks are routed by button name to screen switches, panel toggles and
 * settings changes, with one sound played per click. A coroutine replays the grow-up animation at
 * random intervals for as long as the frame exists, and GameManager.Instance.isInFunGround stays
 * true from Start until OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PlaygroundFrameWrapper : GuiFrameWrapper
{
    //Gameobject
    GameObject setUpContentBg;
    GameObject musicBgOn;
    GameObject musicEffectOn;
    GameObject playgroundSelectItemBg;
    GameObject instructionContentBg;
    GameObject growUpRedPoint;

    //Vector2
    Vector2 initOffsetMax;

    //Text
    Text goldCount_Text;
    Text diamondCount_Text;
    Text brickCount_Text;
    Text goldCoefficient_Text;
    Text scoreCoefficient_Text;

    //RectTransform
    RectTransform constructionProgressBar;

    //SwitchParkItem
    List<SwitchParkItem> parkList;

    //Image
    Image growTextImage;
    Image growUpImage;

    //Animator
    Animator growupAnimator;

    /// <summary>
    /// Set by the first ClosePlayground click and not cleared anywhere in this class, so later
    /// ClosePlayground clicks on this instance return at once.
    /// </summary>
    bool isLock;

    void Start()
    {
        // Cleared again in OnDestroy, so the flag matches this frame's lifetime.
        GameManager.Instance.isInFunGround = true;

        id = GuiFrameID.PlaygroundFrameWrapper;
        // Everything below reads fields that OnStart assigns, so they must be set by the time this
        // returns.
        InitGui();

        // This is a global quality setting and stays in effect after this frame is gone.
        QualitySettings.shadowDistance = 90;

        RefreshData();

        // Captured before the first refresh because RefreshParkProgress overwrites offsetMax;
        // reading it later would make every refresh scale an already scaled value.
        initOffsetMax = constructionProgressBar.offsetMax;
        RefreshConstructionProgress();

        // Each handler added here is removed in OnDestroy; a handler left on the singleton's
        // events would keep calling into a destroyed frame.
        GameManager.Instance.onGoldChanged += RefreshGold;
        GameManager.Instance.onDiamondChanged += RefreshDiamond;
        GameManager.Instance.onBrickChanged += RefreshBrick;
        GameManager.Instance.onCoefficientChanged += RefreshCoefficient;
        // RefreshConstructionProgress takes an int so it fits the level-up events; whatever index
        // they pass is ignored, and the current park is shown instead.
        GameManager.Instance.onFunBuildingLevelUp += RefreshConstructionProgress;
        GameManager.Instance.onFoodBuildingLevelUp += RefreshConstructionProgress;
        GameManager.Instance.onRedPointChanged += RefreshRedPoint;
        // Unlike the level-up events, this one passes the park to show, which need not be CurPark.
        GameManager.Instance.onParkChanged += RefreshParkProgress;

        // The on-indicators mirror the stored settings; the MusicBgOff and MusicEffectOff clicks
        // flip the setting and re-sync the indicator the same way.
        musicBgOn.SetActive(GameManager.Instance.MusicBackground);
        musicEffectOn.SetActive(GameManager.Instance.MusicEffect);

        RefreshRedPoint();
        // Unity stops a behaviour's coroutines when it is destroyed, which ends this endless loop.
        StartCoroutine(PlayGrowupAnimation());
        ChangeGrowUpImage();
    }

    void OnDestroy()
    {
        GameManager.Instance.onGoldChanged -= RefreshGold;
        GameManager.Instance.onDiamondChanged -= RefreshDiamond;
        GameManager.Instance.onBrickChanged -= RefreshBrick;
        GameManager.Instance.onCoefficientChanged -= RefreshCoefficient;
        GameManager.Instance.onFunBuildingLevelUp -= RefreshConstructionProgress;
        GameManager.Instance.onFoodBuildingLevelUp -= RefreshConstructionProgress;
        GameManager.Instance.onRedPointChanged -= RefreshRedPoint;
        GameManager.Instance.onParkChanged -= RefreshParkProgress;

        GameManager.Instance.isInFunGround = false;
    }

    /// <summary>
    /// Each name is looked up directly in the dictionary, and a missing key throws
    /// KeyNotFoundException, so every name here must exist in the frame's hierarchy.
    /// </summary>
    protected override void OnStart(Dictionary<string, GameObject> gameObjectDict)
    {
        //GameObjectDict
        setUpContentBg = gameObjectDict["SetUpContentBg"];
        musicBgOn = gameObjectDict["MusicBgOn"];
        musicEffectOn = gameObjectDict["MusicEffectOn"];
        playgroundSelectItemBg = gameObjectDict["PlaygroundSelectItemBg"];
        instructionContentBg = gameObjectDict["InstructionContentBg"];
        growUpRedPoint = gameObjectDict["GrowUpRedPoint"];

        //Text
        goldCount_Text = gameObjectDict["GoldCount_Text"].GetComponent<Text>();
        diamondCount_Text = gameObjectDict["DiamondCount_Text"].GetComponent<Text>();
        brickCount_Text = gameObjectDict["BrickCount_Text"].GetComponent<Text>();
        goldCoefficient_Text = gameObjectDict["GoldCoefficient_Text"].GetComponent<Text>();
        scoreCoefficient_Text = gameObjectDict["ScoreCoefficient_Text"].GetComponent<Text>();

        //RectTransform
        constructionProgressBar = gameObjectDict["ConstructionProgressBar"].GetComponent<RectTransform>();

        //SwitchParkItem
        parkList = new List<SwitchParkItem>();
        // The order of these adds fixes indices 0 to 2 in parkList; all three entries are
        // refreshed whenever the park select panel opens.
        parkList.Add(gameObjectDict["PlaygroundPark01"].GetComponent<SwitchParkItem>());
        parkList.Add(gameObjectDict["PlaygroundPark02"].GetComponent<SwitchParkItem>());
        parkList.Add(gameObjectDict["PlaygroundPark03"].GetComponent<SwitchParkItem>());

        //Image
        growTextImage = gameObjectDict["GrowText"].GetComponent<Image>();
        growUpImage = gameObjectDict["GrowUpImg"].GetComponent<Image>();

        //Animator
        growupAnimator = gameObjectDict["GrowUpImg"].GetComponent<Animator>();

        GameManager.Instance.InitImage(growTextImage, "growText");

        Debug.Log("parklist count.............." + parkList.Count);
        
    }

    /// <summary>
    /// These labels are held only in locals and set once from localized keys, so nothing refreshes
    /// them later.
    /// </summary>
    protected override void OnShowTextAndImage(Dictionary<string, GameObject> gameObjectDict)
    {
        //Text
        Text currentVersion = gameObjectDict["CurrentVersion"].GetComponent<Text>();
        Text setUpTitle = gameObjectDict["SetUpTitle"].GetComponent<Text>();
        Text musicEffect_Text = gameObjectDict["MusicEffect_Text"].GetComponent<Text>();
        Text musicBg_Text = gameObjectDict["MusicBg_Text"].GetComponent<Text>();
        Text currentVersion_Text = gameObjectDict["CurrentVersion_Text"].GetComponent<Text>();
        Text scoreCoefficient = gameObjectDict["ScoreCoefficient"].GetComponent<Text>();
        Text goldCoefficient = gameObjectDict["GoldCoefficient"].GetComponent<Text>();
        Text instructionTitle = gameObjectDict["InstructionTitle"].GetComponent<Text>();
        Text playgroundPark01_Text = gameObjectDict["PlaygroundPark01_Text"].GetComponent<Text>();
        Text playgroundPark02_Text = gameObjectDict["PlaygroundPark02_Text"].GetComponent<Text>();
        Text playgroundPark03_Text = gameObjectDict["PlaygroundPark03_Text"].GetComponent<Text>();
        Text instructionContent_Text = gameObjectDict["InstructionContent_Text"].GetComponent<Text>();

        //Image
        Image endlessImg_Text = gameObjectDict["EndlessImg_Text"].GetComponent<Image>();
        Image racingImg_Text = gameObjectDict["RacingImg_Text"].GetComponent<Image>();
        Image playgroundSelectImg = gameObjectDict["PlaygroundSelectImg"].GetComponent<Image>();

        //Text
        GameManager.Instance.InitText(currentVersion, "Text_00039");
        GameManager.Instance.InitText(setUpTitle, "Text_00040");
        GameManager.Instance.InitText(musicEffect_Text, "Text_00041");
        GameManager.Instance.InitText(musicBg_Text, "Text_00042");
        // The version label gets the Application.version string itself, where every other label
        // gets a text key.
        GameManager.Instance.InitText(currentVersion_Text, Application.version);
        GameManager.Instance.InitText(scoreCoefficient, "Text_00048");
        GameManager.Instance.InitText(goldCoefficient, "Text_00049");
        GameManager.Instance.InitText(instructionTitle, "Text_00101");
        GameManager.Instance.InitText(playgroundPark01_Text, "Text_00102");
        GameManager.Instance.InitText(playgroundPark02_Text, "Text_00103");
        GameManager.Instance.InitText(playgroundPark03_Text, "Text_00104");
        GameManager.Instance.InitText(instructionContent_Text, "Text_00137");

        //Image
        GameManager.Instance.InitImage(endlessImg_Text, "Image_00076");
        GameManager.Instance.InitImage(racingImg_Text, "Image_00074");
        GameManager.Instance.InitImage(playgroundSelectImg, "Image_00135");
    }

    /// <summary>
    /// Names that match no case fall to default, which logs the name and still plays the click
    /// sound.
    /// </summary>
    protected override void OnButtonClick(Button btn)
    {
        base.OnButtonClick(btn);

        // Set by the closing branches that already play the Back sound, so the click sound at the
        // end is skipped for them and only one sound plays.
        bool isBackMusic = false;

        switch (btn.name)
        {
            // Opens the shop on the diamond tab; the gold, shop and brick cases below differ only
            // in the shopType they set.
            case "DiamondDetailBg":
                GameManager.Instance.SwitchWrapper(GuiFrameID.ShopFrameWrapper);
                ShopFrameWrapper.shopType = ShopType.Diamond;
                break;

            case "GoldDetailBg":
                GameManager.Instance.SwitchWrapper(GuiFrameID.ShopFrameWrapper);
                ShopFrameWrapper.shopType = ShopType.Gold;
                break;

            case "GrowUpImg":
                // The main camera is turned off before the fitting room frame is shown.
                GameManager.Instance.MainCamera.enabled = false;
                GameManager.Instance.SwitchWrapper(GuiFrameID.FittingRoomFrameWrapper);
                break;

            case "ShopImg":
                ShopFrameWrapper.shopType = ShopType.Furniture;
                GameManager.Instance.SwitchWrapper(GuiFrameID.ShopFrameWrapper);
                break;

            case "BrickDetailBg":
                ShopFrameWrapper.shopType = ShopType.Furniture;
                GameManager.Instance.SwitchWrapper(GuiFrameID.ShopFrameWrapper);
                break;

            case "CloseSetUp":
                setUpContentBg.SetActive(false);
                GameManager.Instance.PlaySound(AudioID.Back);
                isBackMusic = true;
                break;

            case "SetupImg":
                setUpContentBg.SetActive(true);
                break;

            case "MusicBgOff":
                GameManager.Instance.MusicBackground = !GameManager.Instance.MusicBackground;
                musicBgOn.SetActive(GameManager.Instance.MusicBackground);
                break;

            case "MusicEffectOff":
                GameManager.Instance.MusicEffect = !GameManager.Instance.MusicEffect;
                musicEffectOn.SetActive(GameManager.Instance.MusicEffect);
                break;

            case "RacingImgBg":
                GameManager.Instance.GoToRace();
                break;

            case "EndlessImgBg":
                GameManager.Instance.SwitchWrapper(GuiFrameID.PrepareFrameWrapper);
                break;

            case "PlaygroundSelectImgBg":
                playgroundSelectItemBg.SetActive(true);
                // Refreshes every park entry each time the panel opens, so the entries show
                // current data.
                parkList.ForEach(i =>
                {
                    i.Refresh();
                });
                break;

            case "PlaygroundSelectItemBg":
                playgroundSelectItemBg.SetActive(false);
                break;

            case "ClosePlayground":
                // Returns before any sound plays, so repeated clicks are silent and do nothing.
                if (isLock)
                {
                    return;
                }
                isLock = true;

                // The Mask and the Image are both optional, and each is changed only if this
                // object has one; with raycastTarget on, the Image receives pointer events over
                // its area instead of what lies beneath it.
                Mask mask = GetComponent<Mask>();
                if (mask)
                {
                    mask.enabled = true;
                }

                Image image = GetComponent<Image>();
                if (image)
                {
                    image.raycastTarget = true;
                }

                GameManager.Instance.SwitchToStartStatus();
                GameManager.Instance.PlaySound(AudioID.Back);
                isBackMusic = true;
                break;

            case "BuildingImgBg":
                GameManager.Instance.ShowCommonTip("Text_00058");
                break;

            case "InstructionImg":
                instructionContentBg.SetActive(true);
                break;

            case "CloseInstruction":
                instructionContentBg.SetActive(false);
                GameManager.Instance.PlaySound(AudioID.Back);
                isBackMusic = true;
                break;

            default:
                MyDebug.LogYellow("Can not find Button: " + btn.name);
                break;
        }

        if (!isBackMusic)
        {
            GameManager.Instance.PlaySound(AudioID.ClickButton);
        }
    }

    /// <summary>
    /// Pulls every counter from GameManager once; after that, each counter is updated only by its
    /// own event.
    /// </summary>
    void RefreshData()
    {
        RefreshGold();
        RefreshDiamond();
        RefreshBrick();
        RefreshCoefficient();
    }

    void RefreshGold()
    {
        GameManager.Instance.InitText(goldCount_Text, GameManager.Instance.TotalGold.ToString());
    }

    void RefreshDiamond()
    {
        GameManager.Instance.InitText(diamondCount_Text, GameManager.Instance.TotalDiamond.ToString());
    }

    void RefreshBrick()
    {
        GameManager.Instance.InitText(brickCount_Text, GameManager.Instance.TotalBrick.ToString());
    }

    void RefreshCoefficient()
    {
        // Shows each coefficient as a percentage; for example, a GoldCoefficient of 15 gives
        // "+15%".
        GameManager.Instance.InitText(goldCoefficient_Text, "+" + GameManager.Instance.GoldCoefficient + "%");
        GameManager.Instance.InitText(scoreCoefficient_Text, "+" + GameManager.Instance.ScoreCoefficient + "%");
    }

    /// <summary>
    /// Scales only the x of offsetMax by the park's progress and keeps y at its starting value; for
    /// example, an initOffsetMax.x of -300 with progress 0.5 gives -150.
    /// </summary>
    void RefreshParkProgress(int park)
    {
        float progress = GameManager.Instance.GetParkProgress(park);

        constructionProgressBar.offsetMax = new Vector2(initOffsetMax.x * progress, initOffsetMax.y);
    }

    void RefreshConstructionProgress(int index = -1)
    {
        RefreshParkProgress(GameManager.Instance.CurPark);
    }

    void RefreshRedPoint()
    {
        // The red point shows when either the equipment flag or the pet flag is set.
        growUpRedPoint.SetActive(GameManager.Instance.EquipRedPoint || GameManager.Instance.PetRedPoint);
    }

    System.Collections.IEnumerator PlayGrowupAnimation()
    {
        while (true)
        {
            // Integer Random.Range excludes its upper bound, so each wait lasts 3 or 4 seconds.
            yield return new WaitForSeconds(Random.Range(3, 5));
            growupAnimator.Play("GrowUp");
        }
    }

    void ChangeGrowUpImage()
    {
        // The image key is built from the role id; for example, CurRoleID 2 gives "Image_10714".
        int imageIndex = 10712 + GameManager.Instance.CurRoleID;
        GameManager.Instance.InitImage(growUpImage, "Image_" + imageIndex.ToString());
    }
}
