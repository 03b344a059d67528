/*
 * Runs the main menu screen: it binds named scene objects to fields, fills localized texts and
 * images, shows gold, diamond, score and coefficient values, and reacts to GameManager events for
 * currency, red points, ads and shop results. Start expects InitGui to have bound the fields,
 * because right after calling it Start reads the progress bar, toggle groups and reward panel to
 * cache lists and the bar's full offset. Button clicks are dispatched by object name in
 * OnButtonClick. Opening the mission or welfare panel subscribes that panel's refresh handlers,
 * closing it unsubscribes them, and OnDestroy removes every subscription. Toggle clicks choose a
 * tab by its position in the cached toggle lists and redraw only that tab. A coroutine replays the
 * grow-up animation at random intervals while the object lives.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class
    MainFrameWrapper : GuiFrameWrapper
{
    private GameObject setUpContentBg;
    private GameObject missionContentBg;
    private GameObject welfareContentBg;
    private GameObject musicBgOn;
    private GameObject musicEffectOn;
    private GameObject welfareContent_SignIn;
    private GameObject welfareContent_MonthCard;
    private GameObject monthCardRemainBg;
    private GameObject missionCompleteRewardReceived;
    private GameObject missionCompleteRewardContentBg;
    private GameObject missionCompleteRewardReceivedText;
    private GameObject missionRedPoint;
    private GameObject welfareRedPoint;
    private GameObject shopRedPoint;
    private GameObject advRedPoint;
    private GameObject growUpRedPoint;
    private GameObject playgroundRedPoint;
    private GameObject advImgBg;
    private GameObject welfareMask;
    private GameObject missionCompleteRedPoint;
    private GameObject EquipPoint;
    private GameObject PetsPoint;

    private Text highScore_Text02;
    private Text goldCount_Text;
    private Text diamondCount_Text;
    private Text goldCoefficient_Text;
    private Text scoreCoefficient_Text;
    private Text missionCompleteCount;
    private Text monthCardRemainTime_Text;
    private Text currentVersion;
    private Text monthCard_Text;
    private Button missionGetAll;
    private Button missionCompleteReward;
    private Button signInBtn;
    private Button monthCardReceiveBtn;
    private ToggleGroup missionToggleGroup;
    private ToggleGroup welfareToggleGroup;
    private InfiniteList missionGrid;
    /// <summary>
    /// Full-width right/top offset of the mission progress bar, captured once in Start so each
    /// refresh scales from the original width instead of from the last scaled one.
    /// </summary>
    private Vector2 initOffsetMax;
    private RectTransform missionCompleteBar;
    private List<Toggle> missionToggleList;
    private List<Toggle> welfareToggleList;
    /// <summary>
    /// Completed missions whose rewards are not yet claimed, as last read by RefreshMissionItem;
    /// MissionGetAll passes this exact list to GameManager.
    /// </summary>
    private List<Mission> missionCompleteList;
    private List<WelfareItem> welfareItemList;
    private List<RewardItem> missionCompleteRewardItemList;
    private Image growTextImage;
    private Image growUpImage;
    private Animator growupAnimator;

    /// <summary>
    /// Position of the mission or welfare tab currently shown, with -1 meaning none; closing a
    /// panel resets it so the next open redraws tab 0.
    /// </summary>
    private int curMissionToggleIndex = -1;
    private int curWelfareToggleIndex = -1;
    /// <summary>
    /// Set on the first PlaygroundImgBg press and never cleared in this class, so later presses
    /// return early without entering building mode again.
    /// </summary>
    private bool isLock=false;

    public MainFrameWrapper()
    {
    }

    // Start is called before the first frame update
    // Initialization
    private void Start()
    {
        GameManager.Instance.isInFunGround = false;
        id = GuiFrameID.MainFrameWrapper;

        InitGui();
        QualitySettings.shadowDistance = 27;

        RefreshData();

        // Currency, red-point, ads and shop events stay subscribed for the frame's whole life; the
        // mission and welfare events are added only while their panels are open.
        GameManager.Instance.onGoldChanged += RefreshGold;
        GameManager.Instance.onDiamondChanged += RefreshDiamond;
        GameManager.Instance.onRedPointChanged += RefreshRedPoint;
        GameManager.Instance.onAdsFinished += RefreshAds;
        GameManager.Instance.onShopItemBuyFailed += ShowFailTip;
        GameManager.Instance.onShopMaskShow += ShowWelfareMask;

        // Captured before any RefreshMissionItem call, because that method overwrites offsetMax
        // with a scaled copy of this value.
        initOffsetMax = missionCompleteBar.offsetMax;

        musicBgOn.SetActive(GameManager.Instance.MusicBackground);
        musicEffectOn.SetActive(GameManager.Instance.MusicEffect);

        // Inactive children are included so toggles on hidden panels are found, and hierarchy
        // order becomes the tab index used by OnToggleClick.
        missionToggleList =
            new List<Toggle>(missionToggleGroup.GetComponentsInChildren<Toggle>(true));
        welfareToggleList =
            new List<Toggle>(welfareToggleGroup.GetComponentsInChildren<Toggle>(true));
        // Sign-in item slots in hierarchy order; RefreshWelfare_SignIn fills slot i from welfare
        // entry i, so there must be at least as many slots as entries.
        welfareItemList =
            new List<WelfareItem>(welfareContent_SignIn.GetComponentsInChildren<WelfareItem>(true));
        // Reward slots that ShowMissionCompleteReward fills by index and hides beyond the reward
        // count.
        missionCompleteRewardItemList =
            CommonTool.GetComponentsContainName<RewardItem>(missionCompleteRewardContentBg, "RewardItem");

        // Draws the initial ad-button and red-point state before any event fires, since the
        // handlers above run only on later changes.
        RefreshAds();
        RefreshRedPoint();
        StartCoroutine(PlayGrowupAnimation());
        ChangeGrowUpImage();
    }

    private void OnDestroy()
    {
        // Removing a delegate that was never added is a no-op in C#, so the panel-only handlers
        // can be removed here whether or not their panel was open.
        GameManager.Instance.onGoldChanged -= RefreshGold;
        GameManager.Instance.onDiamondChanged -= RefreshDiamond;
        GameManager.Instance.onMissionRewardReceived -= RefreshMissionItem;
        GameManager.Instance.onRedPointChanged -= RefreshRedPoint;
        GameManager.Instance.onAdsFinished -= RefreshAds;
        GameManager.Instance.onShopItemBuyFailed -= ShowFailTip;
        GameManager.Instance.onShopMaskShow -= ShowWelfareMask;
        GameManager.Instance.onWelfareRewardReceived -= RefreshWelfare_SignIn;
        GameManager.Instance.onMonthCardBuyed -= RefreshWelfare_MonthCard;
        GameManager.Instance.onMonthCardRewardReceived -= RefreshWelfare_MonthCard;
    }

    /// <summary>
    /// Each lookup uses the Dictionary indexer, so a missing key throws KeyNotFoundException rather
    /// than leaving the field null.
    /// </summary>
    protected override void OnStart(Dictionary<string, GameObject> gameObjectDict)
    {
        setUpContentBg = gameObjectDict["SetUpContentBg"];
        missionContentBg = gameObjectDict["MissionContentBg"];
        welfareContentBg = gameObjectDict["WelfareContentBg"];
        musicBgOn = gameObjectDict["MusicBgOn"];
        musicEffectOn = gameObjectDict["MusicEffectOn"];
        welfareContent_SignIn = gameObjectDict["WelfareContent_SignIn"];
        welfareContent_MonthCard = gameObjectDict["WelfareContent_MonthCard"];
        monthCardRemainBg = gameObjectDict["MonthCardRemainBg"];
        missionCompleteRewardReceived = gameObjectDict["MissionCompleteRewardReceived"];
        missionCompleteRewardContentBg = gameObjectDict["MissionCompleteRewardContentBg"];
        missionCompleteRewardReceivedText = gameObjectDict["MissionCompleteRewardReceivedText"];
        missionRedPoint = gameObjectDict["MissionRedPoint"];
        welfareRedPoint = gameObjectDict["WelfareRedPoint"];
        shopRedPoint = gameObjectDict["ShopRedPoint"];
        advRedPoint = gameObjectDict["AdvRedPoint"];
        growUpRedPoint = gameObjectDict["GrowUpRedPoint"];
        playgroundRedPoint = gameObjectDict["PlaygroundRedPoint"];
        advImgBg = gameObjectDict["AdvImgBg"];
        welfareMask = gameObjectDict["WelfareMask"];
        missionCompleteRedPoint = gameObjectDict["MissionCompleteRedPoint"];
        // Both red-point objects are stored under different names than their keys: ClothRedPoint
        // goes to EquipPoint and PetRedPoint goes to PetsPoint.
        EquipPoint = gameObjectDict["ClothRedPoint"];
        PetsPoint = gameObjectDict["PetRedPoint"];

        highScore_Text02 = gameObjectDict["HighScore_Text02"].GetComponent<Text>();
        goldCount_Text = gameObjectDict["GoldCount_Text"].GetComponent<Text>();
        diamondCount_Text = gameObjectDict["DiamondCount_Text"].GetComponent<Text>();
        goldCoefficient_Text = gameObjectDict["GoldCoefficient_Text"].GetComponent<Text>();
        scoreCoefficient_Text = gameObjectDict["ScoreCoefficient_Text"].GetComponent<Text>();
        missionCompleteCount = gameObjectDict["MissionCompleteCount"].GetComponent<Text>();
        monthCardRemainTime_Text = gameObjectDict["MonthCardRemainTime_Text"].GetComponent<Text>();
        currentVersion = gameObjectDict["CurrentVersion"].GetComponent<Text>();
        monthCard_Text = gameObjectDict["MonthCard_Text"].GetComponent<Text>();
        missionGetAll = gameObjectDict["MissionGetAll"].GetComponent<Button>();
        signInBtn = gameObjectDict["SignInBtn"].GetComponent<Button>();
        monthCardReceiveBtn = gameObjectDict["MonthCardReceiveBtn"].GetComponent<Button>();
        missionCompleteReward = gameObjectDict["MissionCompleteReward"].GetComponent<Button>();
        missionCompleteBar = gameObjectDict["MissionCompleteBar"].GetComponent<RectTransform>();
        missionToggleGroup = gameObjectDict["MissionToggleGroup"].GetComponent<ToggleGroup>();
        welfareToggleGroup = gameObjectDict["WelfareToggleGroup"].GetComponent<ToggleGroup>();
        missionGrid = gameObjectDict["MissionGrid"].GetComponent<InfiniteList>();
        growTextImage = gameObjectDict["GrowText"].GetComponent<Image>();
        growUpImage = gameObjectDict["GrowUpImg"].GetComponent<Image>();
        // The same GrowUpImg object supplies both the Image swapped by ChangeGrowUpImage and the
        // Animator driven by PlayGrowupAnimation.
        growupAnimator = gameObjectDict["GrowUpImg"].GetComponent<Animator>();
    }

    protected override void OnShowTextAndImage(Dictionary<string, GameObject> gameObjectDict)
    {
        GameManager.Instance.InitText(gameObjectDict["CurrentVersion"].GetComponent<Text>(), "Text_00039");
        GameManager.Instance.InitText(gameObjectDict["SetUpTitle"].GetComponent<Text>(), "Text_00040");
        GameManager.Instance.InitText(gameObjectDict["MusicEffect_Text"].GetComponent<Text>(), "Text_00041");
        GameManager.Instance.InitText(gameObjectDict["MusicBg_Text"].GetComponent<Text>(), "Text_00042");
        GameManager.Instance.InitText(gameObjectDict["CurrentVersion_Text"].GetComponent<Text>(), Application.version);
        GameManager.Instance.InitText(gameObjectDict["MissionImgBg_Text"].GetComponent<Text>(), "Text_00043");
        GameManager.Instance.InitText(gameObjectDict["WelfareImgBg_Text"].GetComponent<Text>(), "Text_00044");
        GameManager.Instance.InitText(gameObjectDict["ShopImgBg_Text"].GetComponent<Text>(), "Text_00045");
        GameManager.Instance.InitText(gameObjectDict["AdvImgBg_Text"].GetComponent<Text>(), "Text_00046");
        GameManager.Instance.InitText(gameObjectDict["ScoreCoefficient"].GetComponent<Text>(), "Text_00048");
        GameManager.Instance.InitText(gameObjectDict["GoldCoefficient"].GetComponent<Text>(), "Text_00049");
        GameManager.Instance.InitText(gameObjectDict["HighScore_Text01"].GetComponent<Text>(), "Text_00050");
        GameManager.Instance.InitText(gameObjectDict["MissionTitle"].GetComponent<Text>(), "Text_00062");
        GameManager.Instance.InitText(gameObjectDict["MissionToggle_Daily_Text"].GetComponent<Text>(), "Text_00063");
        GameManager.Instance.InitText(gameObjectDict["MissionToggle_Achievement_Text"].GetComponent<Text>(), "Text_00064");
        GameManager.Instance.InitText(gameObjectDict["MissionGetAll_Text"].GetComponent<Text>(), "Text_00065");
        GameManager.Instance.InitText(gameObjectDict["MissionInstruction"].GetComponent<Text>(), "Text_00066");
        GameManager.Instance.InitText(gameObjectDict["WelfareTitle"].GetComponent<Text>(), "Text_00070");
        GameManager.Instance.InitText(gameObjectDict["WelfareToggle_SignIn_Text"].GetComponent<Text>(), "Text_00071");
        GameManager.Instance.InitText(gameObjectDict["WelfareToggle_Month_Text"].GetComponent<Text>(), "Text_00072");
        GameManager.Instance.InitText(gameObjectDict["MonthCardBuyBtn_Text"].GetComponent<Text>(), "Text_00075");
        GameManager.Instance.InitText(gameObjectDict["MonthCardRemainTimeTip"].GetComponent<Text>(), "Text_00076");
        GameManager.Instance.InitText(gameObjectDict["MissionCompleteRewardConfirmBtn_Text"].GetComponent<Text>(), "Text_00017");
        GameManager.Instance.InitText(gameObjectDict["MissionCompleteRewardTitle"].GetComponent<Text>(), "Text_00142");
        GameManager.Instance.InitText(gameObjectDict["WelfareMask_Text"].GetComponent<Text>(), "Text_00019");
        GameManager.Instance.InitText(gameObjectDict["AnimationImgBg_Text"].GetComponent<Text>(), "Text_00001");
        GameManager.Instance.InitText(gameObjectDict["RestoreBtn_Text"].GetComponent<Text>(), "Text_00159");

        GameManager.Instance.InitText(gameObjectDict["UserID"].GetComponent<Text>(), "Text_00154");
        GameManager.Instance.InitText(gameObjectDict["UserID_Text"].GetComponent<Text>(), GameManager.Instance.UserID);
        GameManager.Instance.InitText(gameObjectDict["Cloth_Text"].GetComponent<Text>(), "Text_22219");
        GameManager.Instance.InitText(gameObjectDict["PetImgBg_Text"].GetComponent<Text>(), "Text_22217");

        GameManager.Instance.InitImage(gameObjectDict["PlaygroundImg_Text"].GetComponent<Image>(), "Image_00053");
        GameManager.Instance.InitImage(gameObjectDict["RacingImg_Text"].GetComponent<Image>(), "Image_00074");
        GameManager.Instance.InitImage(gameObjectDict["EndlessImg_Text"].GetComponent<Image>(), "Image_00076");
        GameManager.Instance.InitImage(gameObjectDict["MissionCompleteRewardReceivedText"].GetComponent<Image>(), "Image_00072");
        GameManager.Instance.InitImage(growTextImage, "growText");
    }

    protected override void OnButtonClick(Button btn)
    {
        base.OnButtonClick(btn);

        // Close buttons play the Back sound themselves and set this flag, so the generic click
        // sound at the end is not played on top of it.
        bool noClickSound = false;
        switch (btn.name)
        {
            case "EndlessImgBg":
                GameManager.Instance.SwitchWrapper(GuiFrameID.PrepareFrameWrapper);
                break;

            case "DiamondDetailBg":
                ShopFrameWrapper.shopType = ShopType.Diamond;
                GameManager.Instance.SwitchWrapper(GuiFrameID.ShopFrameWrapper);
                break;

            case "GoldDetailBg":
                ShopFrameWrapper.shopType = ShopType.Gold;
                GameManager.Instance.SwitchWrapper(GuiFrameID.ShopFrameWrapper);
                break;

            case "GrowUpImg":
                GameManager.Instance.MainCamera.enabled = false;
                GameManager.Instance.SwitchWrapper(GuiFrameID.GrowUpFrameWrapper);
                // Reads CurWrapper right after the switch, so it expects the grow-up frame to be
                // current by then; the Pets case does the same but calls InitPet.
                GuiController.Instance.CurWrapper.GetComponent<GrowUpFrameWrapper>().InitEquip();
                break;

            case "ShopImgBg":
                ShopFrameWrapper.shopType = ShopType.Furniture;
                GameManager.Instance.SwitchWrapper(GuiFrameID.ShopFrameWrapper);
                break;

            case "CloseMission":
                curMissionToggleIndex = -1;
                // Unsubscribes the handler added when the panel opened, so mission reward events
                // no longer redraw a hidden list.
                GameManager.Instance.onMissionRewardReceived -= RefreshMissionItem;
                GameManager.Instance.PlayerCtrl.IsMouseButtonMask = false;
                missionContentBg.SetActive(false);
                GameManager.Instance.PlaySound(AudioID.Back);
                noClickSound = true;
                break;

            case "MissionImgBg":
                // Paired with the removal under CloseMission, so RefreshMissionItem runs on reward
                // events only while this panel is open.
                GameManager.Instance.onMissionRewardReceived += RefreshMissionItem;
                GameManager.Instance.PlayerCtrl.IsMouseButtonMask = true;
                missionContentBg.SetActive(true);
                // Turning every toggle off and then turning tab 0 on makes tab 0 the selected tab
                // on each open. Because CloseMission reset curMissionToggleIndex to -1, the
                // same-index check in OnToggleClick does not skip it.
                missionToggleGroup.SetAllTogglesOff();
                missionToggleList[0].isOn = true;
                break;

            case "MissionGetAll":
                GameManager.Instance.GetAllMissionReward(missionCompleteList);
                break;

            case "MissionCompleteReward":
                // 显示全部完成奖励领取界面
                ShowMissionCompleteReward();
                break;

            case "MissionCompleteRewardReceived":
                // 领取全部任务完成奖励
                GameManager.Instance.GetMissionCompleteReward();
                break;

            case "CloseSetUp":
                GameManager.Instance.PlayerCtrl.IsMouseButtonMask = false;
                setUpContentBg.SetActive(false);
                GameManager.Instance.PlaySound(AudioID.Back);
                noClickSound = true;
                break;

            case "SetupImg":
                GameManager.Instance.PlayerCtrl.IsMouseButtonMask = true;
                setUpContentBg.SetActive(true);
                break;

            case "MusicBgOff":
                // Flips the stored setting and shows the "on" marker to match; Start applies the
                // same mapping when the frame opens.
                GameManager.Instance.MusicBackground = !GameManager.Instance.MusicBackground;
                musicBgOn.SetActive(GameManager.Instance.MusicBackground);
                break;

            case "MusicEffectOff":
                GameManager.Instance.MusicEffect = !GameManager.Instance.MusicEffect;
                musicEffectOn.SetActive(GameManager.Instance.MusicEffect);
                break;

            case "CloseWelfare":
                curWelfareToggleIndex = -1;
                GameManager.Instance.onWelfareRewardReceived -= RefreshWelfare_SignIn;
                GameManager.Instance.onMonthCardBuyed -= RefreshWelfare_MonthCard;
                GameManager.Instance.onMonthCardRewardReceived -= RefreshWelfare_MonthCard;
                GameManager.Instance.PlayerCtrl.IsMouseButtonMask = false;
                welfareContentBg.SetActive(false);
                GameManager.Instance.PlaySound(AudioID.Back);
                noClickSound = true;
                break;

            case "WelfareImgBg":
                // All three welfare events are added here and removed together under CloseWelfare.
                // Purchase and claim results therefore redraw the sign-in or month-card view only
                // while the panel is open.
                GameManager.Instance.onWelfareRewardReceived += RefreshWelfare_SignIn;
                GameManager.Instance.onMonthCardBuyed += RefreshWelfare_MonthCard;
                GameManager.Instance.onMonthCardRewardReceived += RefreshWelfare_MonthCard;
                GameManager.Instance.PlayerCtrl.IsMouseButtonMask = true;
                welfareContentBg.SetActive(true);
                // Same reset as for missions: tab 0 is forced on, and the index reset to -1 under
                // CloseWelfare keeps OnToggleClick from treating it as already shown.
                welfareToggleGroup.SetAllTogglesOff();
                welfareToggleList[0].isOn = true;
                break;

            case "SignInBtn":
                // 领取签到奖励
                GameManager.Instance.GetSignInReward();
                break;

            case "MonthCardBuyBtn":
                // 购买月卡
                GameManager.Instance.BuyMonthCard();
                break;

            case "MonthCardReceiveBtn":
                // 领取月卡奖励
                GameManager.Instance.ReceiveMonthCardReward();
                break;

            case "AdvImgBg":
                // 获取广告奖励
                GameManager.Instance.GetMainAdsReward();
                break;
            case "PlaygroundImgBg":
                // 进入建造模式
                if (isLock)
                {
                    // Returning here skips the click sound at the end of the method as well as the
                    // build switch.
                    return;
                }
                isLock = true;
                // A Mask on this object is enabled, if one exists, before building mode starts; a
                // missing Mask is tolerated.
                Mask mask= this.GetComponent<Mask>();
                if (mask)
                {
                    mask.enabled = true;
                }
                GameManager.Instance.SwitchToBuildingStatus();
                break;

            case "RacingImgBg":
                GameManager.Instance.GoToRace();
                break;

            case "MissionToggle_Achievement":
                GameManager.Instance.ShowCommonTip("Text_00069");
                break;

            case "MissionCompleteRewardConfirmBtn":
                missionCompleteRewardContentBg.SetActive(false);
                break;

            case "AnimationImgBg":
                Application.OpenURL(GameManager.Instance.VideoURL);
                break;

            case "RestoreBtn":
                // Shows a tip with a callback; the login scene loads only when that callback runs,
                // not at the click itself.
                GameManager.Instance.ShowCommonTip("Text_00158", false, () => {
                    SceneManager.LoadScene("SceneLogin");
                });
                break;
            case "Cloth":
                GameManager.Instance.SwitchWrapper(GuiFrameID.FittingRoomFrameWrapper);
                break;
            case "Pets":
                GameManager.Instance.SwitchWrapper(GuiFrameID.GrowUpFrameWrapper);
                GuiController.Instance.CurWrapper.GetComponent<GrowUpFrameWrapper>().InitPet();
                break;

            default:
                // Buttons without a case only log their name; they still get the click sound
                // below.
                MyDebug.LogYellow("Can not find Button: " + btn.name);
                break;
        }

        if (!noClickSound)
        {
            GameManager.Instance.PlaySound(AudioID.ClickButton);
        }
    }

    protected override void OnToggleClick(Toggle tgl)
    {
        base.OnToggleClick(tgl);

        // Only the toggle being turned on is handled; the one being switched off in the same group
        // change is ignored.
        if (!tgl.isOn)
        {
            return;
        }

        if (tgl.name.Contains("MissionToggle_"))
        {
            // IndexOf gives -1 for a toggle not in the list, which matches the reset value and
            // returns early right after a panel has been closed.
            int index = missionToggleList.IndexOf(tgl);
            if (curMissionToggleIndex == index)
            {
                return;
            }
            curMissionToggleIndex = index;
            // 任务Toggle管理器(已完成/未完成)
            RefreshMissionItem();
        }
        else if (tgl.name.Contains("WelfareToggle_"))
        {
            int index = welfareToggleList.IndexOf(tgl);
            if (curWelfareToggleIndex == index)
            {
                return;
            }
            curWelfareToggleIndex = index;
            // Tab 0 shows sign-in and tab 1 shows the month card; any other index hides both
            // contents but still runs the month-card refresh below.
            welfareContent_SignIn.SetActive(index == 0);
            welfareContent_MonthCard.SetActive(index == 1);
            if (index == 0)
            {
                //每日签到Toggle管理器
                RefreshWelfare_SignIn();
            }
            else
            {
                // 月卡Toggle管理器
                RefreshWelfare_MonthCard();
            }
        }
    }

    private void RefreshData()
    {
        RefreshGold();
        RefreshDiamond();
        // The coefficients are shown as signed percentages, e.g. a GoldCoefficient of 15 becomes
        // "+15%".
        highScore_Text02.text = GameManager.Instance.HighestScore.ToString();
        goldCoefficient_Text.text = "+" + (GameManager.Instance.GoldCoefficient) + "%";
        scoreCoefficient_Text.text = "+" + (GameManager.Instance.ScoreCoefficient) + "%";
    }

    private void RefreshGold()
    {
        GameManager.Instance.InitText(goldCount_Text, GameManager.Instance.TotalGold.ToString());
    }

    private void RefreshDiamond()
    {
        GameManager.Instance.InitText(diamondCount_Text, GameManager.Instance.TotalDiamond.ToString());
    }

    private void RefreshMissionItem()
    {
        List<Mission> missionList = GameManager.Instance.GetMission();
        // With no mission data every existing grid row is hidden, so stale rows are not left on
        // screen; the progress bar and buttons keep their previous state.
        if (missionList == null)
        {
            MyDebug.LogYellow("Get Mission Fail!");
            for (int i = 0; i < missionGrid.transform.childCount; i++)
            {
                missionGrid.transform.GetChild(i).gameObject.SetActive(false);
            }
            return;
        }
        // 刷新完成任务总数
        float rate = GameManager.Instance.GetTodayMissionCompleteRate();
        // The rate is formatted with no decimals, e.g. 0.666 gives "67%". The bar's x offset is
        // the captured width times the rate, so an initial x of 300 at rate 0.5 becomes 150.
        missionCompleteCount.text = (rate * 100).ToString("f0") + "%";
        missionCompleteBar.offsetMax = new Vector2(initOffsetMax.x * rate, initOffsetMax.y);

        // 领取今日任务完成奖励，需要完成所有任务
        missionCompleteReward.gameObject.SetActive(!GameManager.Instance.TodayMissionCompleteReward && rate < 1);
        missionCompleteRewardReceived.SetActive(rate >= 1 && !GameManager.Instance.TodayMissionCompleteReward);

        missionCompleteRedPoint.SetActive(rate >= 1 && !GameManager.Instance.TodayMissionCompleteReward);
        missionCompleteRewardReceivedText.SetActive(rate >= 1 && GameManager.Instance.TodayMissionCompleteReward);

        // 读取所有已完成未领奖的任务，并保存（主要用于一键领取）
        missionCompleteList = GameManager.Instance.GetAllMissionComplete();
        // Claim-all stays disabled when no completed mission is waiting for its reward.
        missionGetAll.interactable = (missionCompleteList.Count > 0);

        // 无限滑动显示任务列表
        ArrayList arrayList = new ArrayList(missionList);
        // The whole mission list is handed to the grid as an ArrayList, with "MissionItem" as the
        // item name passed to InitList.
        missionGrid.InitList(arrayList, "MissionItem");
    }

    private void RefreshWelfare_SignIn()
    {
        // 实例化每日签到奖励物体 & 刷新每日签到界面
        List<Welfare> welfareList = GameManager.Instance.GetWelfare();
        // With no welfare data the button and items keep whatever state they had before.
        if (welfareList==null || welfareList.Count == 0)
        {
            return;
        }

        // 刷新按钮状态
        bool canSignIn = GameManager.Instance.CanSignIn;
        signInBtn.interactable = canSignIn;
        // This lookup skips an inactive Text child, whereas the month-card lookup below passes
        // true and also finds an inactive one.
        Text text = signInBtn.GetComponentInChildren<Text>();
        if (canSignIn)
        {
            GameManager.Instance.InitText(text, "Text_00068");
        }
        else
        {
            GameManager.Instance.InitText(text, "Text_00073");
        }

        // 刷新列表
        for (int i = 0; i < welfareList.Count; i++)
        {
            // Each slot receives its welfare entry through SendMessage, so a slot component
            // without an InitPrefabItem method gets no data.
            welfareItemList[i].SendMessage("InitPrefabItem", welfareList[i]);
        }
    }

    private void RefreshWelfare_MonthCard()
    {
        // Clears the purchase mask shown by onShopMaskShow, since this refresh also runs on the
        // month-card bought and reward events.
        welfareMask.SetActive(false);

        GameManager.Instance.InitText(monthCard_Text, "Text_00077");

        // 刷新月卡剩余时间
        int remainTime = GameManager.Instance.MonthCardRemainTime();
        // A remaining time of 0 or more shows the remaining-time block. A negative value, for
        // example -1, shows the plain month-card text instead.
        monthCardRemainBg.SetActive(remainTime >= 0);
        monthCard_Text.gameObject.SetActive(remainTime < 0);

        // 刷新月卡领取按钮状态
        bool canGetMonthCardReward = GameManager.Instance.CanGetMonthCardReward;
        monthCardReceiveBtn.interactable = canGetMonthCardReward;
        Text text = monthCardReceiveBtn.GetComponentInChildren<Text>(true);
        if (canGetMonthCardReward)
        {
            GameManager.Instance.InitText(text, "Text_00068");
        }
        else
        {
            GameManager.Instance.InitText(text, "Text_00073");
        }

        // 刷新月卡剩余时间提示
        string text_0012 = GameManager.Instance.GetLanguage("Text_00012");
        // The remaining time is wrapped in a red rich-text tag and put in the format placeholder,
        // e.g. 5 becomes "<color=red>5</color>".
        text_0012 = string.Format(text_0012, "<color=red>" + remainTime + "</color>");
        GameManager.Instance.InitText(monthCardRemainTime_Text, text_0012);
    }

    private void ShowFailTip()
    {
        // Hides the purchase mask before showing the failure tip, so the tip is not left under a
        // blocking overlay.
        welfareMask.SetActive(false);
        GameManager.Instance.ShowCommonTip("Text_00057");
    }

    private void ShowWelfareMask()
    {
        welfareMask.SetActive(true);
    }

    private void RefreshAds()
    {
        Image image = advImgBg.GetComponent<Image>();
        // Counts from 0 to 7 keep the ad button white and clickable; at 8 or more it turns grey
        // (125, 125, 125) and stops responding.
        image.color = GameManager.Instance.MainAdsRewardCount < 8 ? new Color32(255, 255, 255, 255) : new Color32(125, 125, 125, 255);

        Button button = advImgBg.GetComponent<Button>();
        button.interactable = GameManager.Instance.MainAdsRewardCount < 8;
    }
    private void RefreshRedPoint()
    {
        missionRedPoint.SetActive(GameManager.Instance.MissionRedPoint);
        // The welfare dot shows if either sign-in or the month-card reward can be claimed.
        welfareRedPoint.SetActive(GameManager.Instance.CanSignIn ||
            GameManager.Instance.CanGetMonthCardReward);
        shopRedPoint.SetActive(GameManager.Instance.ShopRedPoint);
        advRedPoint.SetActive(GameManager.Instance.AdsRedPoint);
        playgroundRedPoint.SetActive(GameManager.Instance.PlaygroundRedPoint);
        EquipPoint.SetActive(GameManager.Instance.EquipRedPoint);
        PetsPoint.SetActive(GameManager.Instance.PetRedPoint);
    }
    private void ShowMissionCompleteReward()
    {
        missionCompleteRewardContentBg.SetActive(true);

        List<Reward> rewards = GameManager.Instance.GetFinalMissionRewards();
        // Slot i gets reward i, and the remaining slots are hidden; e.g. 3 rewards with 5 slots
        // fill slots 0 to 2 and hide slots 3 and 4.
        for (int i = 0; i < rewards.Count; i++)
        {
            missionCompleteRewardItemList[i].gameObject.SetActive(true);
            missionCompleteRewardItemList[i].SendMessage("InitPrefabItem", rewards[i]);
        }
        for (int i = rewards.Count; i < missionCompleteRewardItemList.Count; i++)
        {
            missionCompleteRewardItemList[i].gameObject.SetActive(false);
        }
    }

    private IEnumerator PlayGrowupAnimation()
    {
        while (true)
        {
            // With int arguments Random.Range excludes the max, so each wait is 3 or 4 whole
            // seconds; the loop ends only when Unity stops the coroutine with its object.
            yield return new WaitForSeconds(UnityEngine.Random.Range(3,5));
            growupAnimator.Play("GrowUp");

        }
    }

    private void ChangeGrowUpImage()
    {
        // The image key is built from the current role id, e.g. CurRoleID 2 gives "Image_10714".
        int id = 10712 + GameManager.Instance.CurRoleID;
        GameManager.Instance.InitImage(growUpImage, "Image_" + id);
    }
}
