/*
 * Acts as the persistent hub that menus and gameplay scripts call: it caches the singleton
 * controllers, forwards most requests to them, and combines several of them for multi-step actions
 * such as purchases, reward claims, building upgrades and ending a run. Currency, coefficient and
 * progress setters write through to UserController and then raise the matching System.Action event
 * so screens can refresh. Most reward paths follow one sequence: grant each reward through
 * UserController.GetReward, raise events, then show a reward tip. Awake fills the controller
 * fields, so it must run before anything else here is used. SwitchRole and SwitchPlaygroundModel
 * replace playerCtrl and playgroundCtrl, so code that uses those fields must run after them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class GameManager : MonoBehaviour {
    /// <summary>
    /// GetFont returns this font and InitText applies it to every Text it sets up, for every
    /// language.
    /// </summary>
    [SerializeField] private Font defaultFont;                              // 默认使用的字体

    /// <summary>
    /// Run flag. OnReset sets it true; Start and OnParkourOver set it false. LateUpdate passes it
    /// to the camera controller every frame.
    /// </summary>
    [HideInInspector]
    public bool isPlaying;

    [HideInInspector]
    public float speed;

    /// <summary>
    /// OnReset copies this into life at the start of each run.
    /// </summary>
    [HideInInspector]
    public float starterLife = 1f;
    [HideInInspector]
    public float life;
    /// <summary>
    /// Per-run distance, zeroed by OnReset. OnParkourOver records it and only rolls a treasure box
    /// when it is at least 400.
    /// </summary>
    [HideInInspector]
    public float distance;
    /// <summary>
    /// Per-run gold, zeroed by OnReset and recorded into mission data at the end of a run. It is
    /// separate from the saved TotalGold.
    /// </summary>
    [HideInInspector]
    public int gold;
    /// <summary>
    /// Per-run score kept as a float. IsHighestScore truncates it to int before comparing.
    /// </summary>
    [HideInInspector]
    public float score;

    /// <summary>
    /// Backing field for CurEquipID. BuyEquip and SetCurEquipID write it directly, which skips the
    /// setter's worn-flag handling and its onEquipChanged event.
    /// </summary>
    private int curEquipID;                                                 // 当前装备ID
    private LanguageController languageCtrl;                                // 语言脚本控制器
    private ImageController imageCtrl;                                      // 图片脚本控制器
    private GuiController guiCtrl;                                          // Gui脚本控制器
    private CameraController cameraCtrl;                                    // 摄像机脚本控制器
    private AudioController audioCtrl;                                      // 音效脚本控制器
    /// <summary>
    /// The current play-mode track. CurItemIndex, OnReset and the gold, score and obstacle helpers
    /// all go through it, so it must be set before any of them run.
    /// </summary>
    private ITrack patternCtrl;                                             // 模式脚本接口
    private RoleController roleCtrl;                                         // 角色相关脚本控制器
    /// <summary>
    /// Replaced every time SwitchRole builds a role model. OnParkourOver, OnReset and the park
    /// methods act on whichever role was built last.
    /// </summary>
    private PlayerController playerCtrl;                                    // 玩家脚本控制器
    private MissionController missionCtrl;                                  // 任务控制器
    private UserController userCtrl;                                        // 用户控制器
    private GoodsController goodsCtrl;                                      // 物品控制器
    private WelfareController welfareCtrl;                                  // 福利控制器
    private ShopController shopCtrl;                                        // 商店控制器
    private TimeController timeCtrl;                                        // 时间控制器
    private AdsController adsCtrl;                                          // 广告控制器
    private ParkController parkCtrl;                                        // 园区控制器
    /// <summary>
    /// Taken from the current park model by SwitchPlaygroundModel, so it points at a new component
    /// after each park switch.
    /// </summary>
    private PlaygroundController playgroundCtrl;
    private EquipController equipCtrl;
    private PetController petCtrl;
    private EffectController effectCtrl;

    /// <summary>
    /// The first Awake sets this. Any later GameManager destroys its own GameObject.
    /// </summary>
    public static GameManager Instance { get; private set; }                // 声明全局静态实例
    /// <summary>
    /// SwitchToBuildingStatus sets this to true.
    /// </summary>
    public bool isInFunGround { get; set; }                                 // 记录是否在滑轨游乐场中
    /// <summary>
    /// Raised after a pet unlock and after every equip or pet skill level-up.
    /// </summary>
    public System.Action onGrowUpInfoChanged;                               // 成长信息变化（宠物数量变化，等级变化）

    public System.Action onMissionRewardReceived;                           // 任务奖励已领取
    public System.Action onWelfareRewardReceived;                           // 福利奖励已领取
    public System.Action onMonthCardBuyed;                                  // 月卡已购买
    public System.Action onMonthCardRewardReceived;                         // 月卡奖励已领取
    public System.Action onShopMaskShow;                                    // 显示购买时遮罩
    public System.Action onShopInfoChanged;                                 // 商店信息改变
    public System.Action onShopItemBuySucceeded;                            // 商店物品购买成功
    public System.Action onShopItemBuyFailed;                               // 商店物品购买失败
    public System.Action onGoldChanged;                                     // 金币数量改变
    public System.Action onDiamondChanged;                                  // 钻石数量改变
    public System.Action onBrickChanged;                                    // 方块数量改变
    public System.Action onCoefficientChanged;                              // 系数改变
    public System.Action onLoadingCompleted;                                // 加载完成
    public System.Action onEquipChanged;                                    // 装备改变（更换装备时）
    public System.Action onRedPointChanged;                                 // 系统红点改变
    public System.Action onAdsFinished;                                     // 主城广告播放完毕
    public System.Action onPlayerDead;                                      // 玩家死亡
    public System.Action onFittingRoomChanged;                              // 试装间更换时（保险起见更换装备学习得到了分开的确认离开）
    public System.Action onPlayerClicked;                                   // 玩家已点击
    public System.Action<int> onFunBuildingLevelUp;                         // 娱乐建筑升级完毕
    public System.Action<int> onFoodBuildingLevelUp;                        // 餐饮建筑升级完毕
    /// <summary>
    /// OnApplicationPause forwards Unity's pause flag to this event.
    /// </summary>
    public System.Action<bool> onApplicationPause;                          // 应用暂停
    /// <summary>
    /// SwitchPark raises this with the CurPark value that is active after the switch.
    /// </summary>
    public System.Action<int> onParkChanged;                                // 游乐场变化

    /// <summary>
    /// Reads through patternCtrl, so reading it while no track is assigned throws.
    /// </summary>
    public int CurItemIndex { get { return patternCtrl.GetCurItemIndex(); } }
    public bool IsVideo { get; set; }                                       // 是否播放片头视屏
    public string VideoURL { get; set; }                                    // 获取播放的视屏名字

    /// <summary>
    /// True only when a previous best exists (above zero) and the truncated run score is strictly
    /// higher. Example: best 500 and score 500.9 truncate to 500, which is not higher, so the
    /// result is false. With no best yet (0), the result is false whatever the score.
    /// </summary>
    public bool IsHighestScore { get { return userCtrl.HighestScore > 0 && (int)score > userCtrl.HighestScore; } }
    public Camera MainCamera { get { return cameraCtrl.MainCamera; } }      // 摄像机

    public LanguageID CurLanguageID { get; set; }                           // 当前语言版本
    public PatternID CurPatternID {                                         // 当前玩法模式
        // Every read and write goes straight to PlayerPrefs under "CurPatternID", with 0 as the
        // default.
        get { return (PatternID)PlayerPrefs.GetInt("CurPatternID", 0); }     // 暂时没有先做个读取存储，方便以后扩展
        set { PlayerPrefs.SetInt("CurPatternID", (int)value); }
    }

    public int CurEquipID {                                                 // 当前装备ID
        get { return curEquipID; }
        // Only a changed ID does anything. The worn-flag bookkeeping runs only when something is
        // subscribed to onEquipChanged; with no subscriber, only the field changes.
        set {
            if (curEquipID != value) {
                curEquipID = value;
                if (onEquipChanged != null) {
                    EquipInfo curInfo = GetEquipInfo(value);
                    // A locked item can become the current ID without being marked as worn or
                    // persisted.
                    if (curInfo.unlock) {
                        List<EquipInfo> infoList = GetEquipInfo();
                        // An item's slot is its ID divided by 100, so 1203 and 1207 share slot 12.
                        // Find returns the first item in that slot, and that item is unflagged
                        // before the new one is flagged. If that first item is the new one itself,
                        // the next line flags it again.
                        EquipInfo offInfo = infoList.Find(x => x.equipID / 100 == value / 100);
                        offInfo.isEquip = false;
                        curInfo.isEquip = true;
                        // Persists the worn state with the flag set to true, whereas both BuyEquip
                        // overloads pass false.
                        userCtrl.SetEquipOn(value, true);
                    }
                    // Raised whether or not the item is unlocked, once the ID has changed and a
                    // listener exists.
                    onEquipChanged();
                }
            }
        }
    }
    public bool MissionRedPoint { get { return missionCtrl.MissionRedPoint; } }                     // 任务系统红点
    public bool ShopRedPoint { get { return shopCtrl.ShopRedPoint; } }                              // 商店系统红点
    public bool IsTreasureBox { get; private set; }                                                 // 是否播放特效
    public bool IsTreasureBoxReceived { get; private set; }                                         // 开启宝箱是否有空位是否成功领取
    /// <summary>
    /// Lit only while an ad is ready and fewer than 8 main-ad rewards have been claimed. This is
    /// the same cap GetMainAdsReward enforces.
    /// </summary>
    public bool AdsRedPoint { get { return IsAdsReady && MainAdsRewardCount < 8; } }                // 广告系统红点
    public bool EquipRedPoint { get { return equipCtrl.EquipRedPoint; } }                           // 换装系统红点
    /// <summary>
    /// Recomputed on every read by looping over all pets.
    /// </summary>
    public bool PetRedPoint { get { return CheckPetRedPoint(); } }                                  // 宠物系统红点
    public bool PlaygroundRedPoint { get { return parkCtrl.PlaygroundRedPoint; } }                  // 游乐场红点
    public int MainAdsRewardCount { get { return adsCtrl.MainAdsRewardCount; } }                    // 酒馆视屏广告已领取次数
    /// <summary>
    /// The setter writes straight into ShopController. FastOpenBoxWithAdv compares the getter
    /// against 4 and assigns 1 after a finished ad.
    /// </summary>
    public int FastEndlessBoxCount { get { return shopCtrl.FastEndlessBoxCount; } private set { shopCtrl.FastEndlessBoxCount = value; } }            // 无尽宝箱加速次数
    public bool CanSignIn {                                                                         // 是否能够签到
        get {
            // The sign-in key is the short time formatted as eight digits: year, month, day.
            // GetSignInReward builds the same key.
            string key = GetTime(true).ToString("yyyyMMdd");
            return welfareCtrl.CanSignIn(key);
        }
    }
    public bool CanGetMonthCardReward {                                                             // 是否可领取月卡奖励
        get {
            DateTime curTime = GetTime(true);
            List<int> receiveTime = userCtrl.MonthCardReceiveTime;
            // If no receive date is stored, the reward cannot be claimed.
            if (receiveTime == null) return false;
            // Builds a date from the stored list in year, month, day order. Any difference between
            // it and GetTime(true) makes the reward claimable.
            DateTime receiveDateTime = new DateTime(receiveTime[0], receiveTime[1], receiveTime[2]);
            return curTime != receiveDateTime;
        }
    }
    public float LoadingPercent { get; set; }                               // 加载场景进度百分比
    public bool MusicEffect {                                               // 音效开关
        get { return audioCtrl.MusicEffect; }
        set { audioCtrl.MusicEffect = value; }
    }
    public bool MusicBackground {                                           // 背景音乐开关
        get { return audioCtrl.MusicBackground; }
        set { audioCtrl.MusicBackground = value; }
    }
    public int TotalGold {                                                  // 总金币
        get { return userCtrl.TotalGold; }
        set {
            // Logs the old and new totals on every set, including sets that are then ignored.
            Debug.Log("  userCtrl.TotalGold  " +  userCtrl.TotalGold + "value =====" + value);
            // Negative values and unchanged values are dropped: nothing is stored, mission
            // tracking is skipped and no event is raised.
            if (value >= 0 && userCtrl.TotalGold != value) {
                // A positive cost means gold went down. Example: 500 to 380 passes 120 to mission
                // tracking, while a gain passes nothing.
                int cost = userCtrl.TotalGold - value;
                if (cost > 0) {
                    missionCtrl.TodayCostGold = cost;
                }
                userCtrl.TotalGold = value;
                if (onGoldChanged != null) {
                    onGoldChanged();
                }
            }
        }
    }
    public int TotalDiamond {                                               // 总钻石
        get { return userCtrl.TotalDiamond; }
        set {
            // Same guard as TotalGold. A subtraction that would go below zero is ignored and
            // leaves the balance as it was.
            if (value >= 0 && userCtrl.TotalDiamond != value) {
                userCtrl.TotalDiamond = value;
                if (onDiamondChanged != null) {
                    onDiamondChanged();
                }
            }
        }
    }
    public int TotalBrick {                                                 // 总方块
        get { return userCtrl.TotalBrick; }
        set {
            // Same guard as the other totals: negative or unchanged values are ignored and no
            // event is raised.
            if (value >= 0 && userCtrl.TotalBrick != value) {
                userCtrl.TotalBrick = value;
                if (onBrickChanged != null) {
                    onBrickChanged();
                }
            }
        }
    }
    public int HighestScore {                                               // 历史最高分
        get { return userCtrl.HighestScore; }
        set {
            // Written straight through with no check and no event, unlike the currency totals.
            userCtrl.HighestScore = value;
        }
    }
    public int ScoreCoefficient {                                           // 里程系数
        get { return userCtrl.ScoreCoefficient; }
        set {
            // FunBuildingLevelUp raises this. No event fires here; that caller raises
            // onCoefficientChanged itself.
            userCtrl.ScoreCoefficient = value;
        }
    }
    public int GoldCoefficient {                                            // 金币系数
        get { return userCtrl.GoldCoefficient; }
        set {
            // FoodBuildingLevelUp raises this. No event fires here; that caller raises
            // onCoefficientChanged itself.
            userCtrl.GoldCoefficient = value;
        }
    }
    /// <summary>
    /// Per-run prop coefficients, zeroed by OnReset along with the other run stats.
    /// </summary>
    public int PropScoreCoefficient { get; set; }
    public int PropGoldCoefficient { get; set; }
    /// <summary>
    /// Write-only pass-through to MissionController. The callers in this file assign 1 for each
    /// building upgrade.
    /// </summary>
    public int TodayUsePropCount { set { missionCtrl.TodayUsePropCount = value; } }                         // 今日使用道具数
    public int TodayBuildingLevelUpCount { set { missionCtrl.TodayBuildingLevelUpCount = value; } }         // 今日建筑升级数
    public int CurRoleID {                                                  // 当前角色
        // Role, pet and park selection live in PlayerPrefs with 0 as the default, apart from the
        // user record that SaveRecord writes.
        get { return PlayerPrefs.GetInt("CurRoleID", 0); }
        set { PlayerPrefs.SetInt("CurRoleID", value); }
    }
    public int CurPetID {                                                   // 当前宠物ID
        get { return PlayerPrefs.GetInt("CurPetID", 0); }
        set { PlayerPrefs.SetInt("CurPetID", value); }
    }
    public int CurPark {                                                    // 当前游乐场
        // Cast to the Park enum wherever a park model or building model is looked up.
        get { return PlayerPrefs.GetInt("CurPark", 0); }
        set { PlayerPrefs.SetInt("CurPark", value); }
    }

    public bool TodayMissionCompleteReward {                                // 今日全部任务完成奖励已领取
        get {
            return missionCtrl.TodayMissionCompleteReward;
        }
        // Private, so within this class only GetMissionReward can mark the daily completion reward
        // as taken.
        private set {
            missionCtrl.TodayMissionCompleteReward = value;
        }
    }

    public FreeBox PlayerFreeBox { get { return shopCtrl.PlayerFreeBox; } }                                 // 玩家领取的免费宝箱
    public EndlessBoxList PlayerEndlessBoxList { get { return shopCtrl.PlayerEndlessBoxList; } }           // 玩家获得的无尽宝箱
    public bool IsAdsReady { get { return adsCtrl.IsReady; } }                                              // 广告是否已准备完毕（用来判断网络是否正常时立即更新显示）
    public bool IsFreeLotteryRewardReceived { get { return petCtrl.IsFreeLotteryRewardReceived; } set { petCtrl.IsFreeLotteryRewardReceived = value; } }  // 今日宠物免费奖励已领取

    public PlayerController PlayerCtrl { get { return playerCtrl; } }                                       // 玩家控制器
    public PlaygroundController PlaygroundCtrl { get { return playgroundCtrl; } }

    public List<int> PropIndexList { get; set; }
    public string UserID { get; set; }

    /// <summary>
    /// 初始化全局管理实例
    /// </summary>
    private void Awake() {
        // The first instance claims the singleton. Any later one destroys its own GameObject and
        // returns before touching settings or controllers. The inner check stops the live instance
        // from destroying itself if Awake runs again.
        if (Instance == null) {
            Instance = this;
        } else {
            if (Instance != this) {
                Destroy(gameObject);
            }
            return;
        }

        Screen.sleepTimeout = SleepTimeout.NeverSleep;                      // 屏幕不会变暗
        // Caps rendering at 30 frames per second.
        Application.targetFrameRate = 30;
        // Chosen once from the system language. GetLanguage and InitImage use it for every lookup
        // afterwards.
        CurLanguageID = CheckLanguage();                                    // 自动语言检测

        // Caches the other singletons. Each of them must already have its Instance set when this
        // Awake runs, or the matching field stays null.
        languageCtrl = LanguageController.Instance;
        imageCtrl = ImageController.Instance;
        roleCtrl = RoleController.Instance;
        cameraCtrl = CameraController.Instance;
        audioCtrl = AudioController.Instance;
        missionCtrl = MissionController.Instance;
        userCtrl = UserController.Instance;
        goodsCtrl = GoodsController.Instance;
        welfareCtrl = WelfareController.Instance;
        shopCtrl = ShopController.Instance;
        timeCtrl = TimeController.Instance;
        adsCtrl = AdsController.Instance;
        parkCtrl = ParkController.Instance;
        equipCtrl = EquipController.Instance;
        petCtrl = PetController.Instance;
        guiCtrl = GuiController.Instance;
        effectCtrl = EffectController.Instance;
    }

    /// <summary>
    /// 初始化（继承自MonoBehaviour）
    /// </summary>
    private void Start() {
        // Keeps this object, and the run and controller references it holds, alive across the
        // scene loads started by GoToParkour, GoToRace and GoToPlayground.
        DontDestroyOnLoad(this);
        isPlaying = false;

        // Runs in Start, after every Awake, so all controller fields are cached by the time the
        // GUI starts.
        guiCtrl.OnStart();
    }
    /// <summary>
    /// Counter for debug screenshots. It starts at 0 on each launch, so files are numbered 1.png,
    /// 2.png and so on under Application.dataPath.
    /// </summary>
    private int index = 0;
    /// <summary>
    /// 更新（继承自MonoBehaviour）
    /// </summary>
    private void Update() {
        // Advances TimeController's clock every frame. GetTime and all the date-based reward
        // checks read from that clock.
        timeCtrl.UpdateClock();
        // Pressing P captures the screen to the next numbered PNG.
        if (Input.GetKeyDown(KeyCode.P)) {
            index++;
            ScreenCapture.CaptureScreenshot(System.IO.Path.Combine(Application.dataPath, index.ToString() + ".png"));
            Debug.Log("截图成功： path = "+ System.IO.Path.Combine(Application.dataPath, index.ToString()));
        }
    }

    /// <summary>
    /// 当Update方法调用后的每帧调用（继承自MonoBehaviour）
    /// </summary>
    private void LateUpdate() {
        // Runs in LateUpdate so the camera reacts after everything has moved in Update.
        cameraCtrl.OnLateUpdate(isPlaying);
    }

    private void OnApplicationPause(bool isPause)
    {
        if (onApplicationPause != null)
        {
            onApplicationPause(isPause);
        }
    }

    #region Gui界面 |--------------------------------

    /// <summary>
    /// 初始化时间
    /// </summary>
    public void InitTime(string[] time) {
        // Both overloads hand the starting time to TimeController, which GetTime then reads from.
        timeCtrl.InitTime(time);
    }
    /// <summary>
    /// 初始化时间
    /// </summary>
    /// <param name="time"></param>
    public void InitTime(DateTime time) {
        timeCtrl.InitTime(time);
    }

    /// <summary>
    /// 初始化个人信息
    /// </summary>
    /// <param name="data">登录返回的Json数据</param>
    public void InitUserData(string data) {
        // The login JSON goes to UserController. InitRoleData reads equipment and pet data back
        // from it, so this call has to come first.
        userCtrl.InitUserData(data);
    }

    /// <summary>
    /// 初始化玩家换装信息
    /// </summary>
    public void InitRoleData() {
        // Seeds the equip and pet controllers from the user's saved equipment and pets.
        equipCtrl.InitEquipData(userCtrl.GetAllCurEquipInfo());
        petCtrl.InitPetData(userCtrl.GetAllCurPetInfo());
    }

    /// <summary>
    /// 激活摄像机抖动
    /// </summary>
    public void ActiveShakeCamera() {
        // The shake coroutine runs on this persistent object, so it is not cut short by scene
        // objects being destroyed.
        StartCoroutine(cameraCtrl.ShakeCamera());
    }

    /// <summary>
    /// 调整镜头相对位置
    /// </summary>
    public void AdjustCamera() {
        cameraCtrl.AdjustCamera();
    }


    /// <summary>
    /// 显示通用提示
    /// </summary>
    public void ShowCommonTip(string message, bool isSingle, Action actionConfirm = null, Action actionCancel = null) {
        guiCtrl.ShowCommonTip(message, isSingle, actionConfirm, actionCancel);
    }
    /// <summary>
    /// 提示(如获取广告奖励无法获得时)
    /// </summary>
    /// <param name="message"></param>
    public void ShowCommonTip(string message) {
        guiCtrl.ShowCommonTip(message);
    }

    /// <summary>
    /// 获取现在的时间
    /// </summary>
    /// <returns></returns>
    public DateTime GetTime(bool isShort = false) {
       // With isShort true, this gives the form the sign-in, month-card and daily keys use.
       // Endless-box opening passes false.
       return timeCtrl.GetTime(isShort);
    }
    #endregion

    #region 游戏逻辑 |--------------------------------

    /// <summary>
    /// 跑酷结束
    /// </summary>
    public void OnParkourOver(bool isGiveUp = false) {
        // Ends a run: stops play, hides the player, records distance and gold, rolls a box, then
        // switches to the result screen.
        isPlaying = false;
        playerCtrl.gameObject.SetActive(false);

        missionCtrl.RecordEndlessData(distance, gold);
        // 随机宝箱
        float box = UnityEngine.Random.value;
        // A box rolls when the random value is above 0.5 and the distance is at least 400.
        // Example: 450 with a roll of 0.7 gives a box, while 350 gives none whatever the roll.
        // Giving up cancels it.
        IsTreasureBox = box > 0.5f && distance >= 400f;
        if (isGiveUp) {
            IsTreasureBox = false;
        }
        // 是否成功领取
        IsTreasureBoxReceived = false;
        if (IsTreasureBox) {
            // Stores whether ShopController accepted the box.
            IsTreasureBoxReceived = shopCtrl.AddEndlessBox();
        }
        SwitchWrapper(GuiFrameID.ResultFrameWrapper);
    }

    /// <summary>
    /// 再来一次
    /// </summary>
    public void OnReset() {
        // Starts a fresh run: zeroes distance, score, gold and the prop coefficients, refills life
        // from starterLife, and restores Time.timeScale to 1. It also sets the player's TimeDoor
        // to 60.
        isPlaying =         true;
        distance =          0f;
        score =             0f;
        gold =              0;
        PropScoreCoefficient = 0;
        PropGoldCoefficient = 0;
        life =              starterLife;
        Time.timeScale =    1f;
        playerCtrl.TimeDoor =       60.0f;
        // Resets the track first, then the player, then the camera.
        patternCtrl.OnReset();
        playerCtrl.OnReset();
        cameraCtrl.OnReset();
    }
    

    /// <summary>
    /// 获取对应物体
    /// </summary>
    public GameObject GetGuiItem(string name) {
        // Returns a new instance on every call. The caller owns it and must destroy it.
        return (GameObject)Instantiate(guiCtrl.GetGuiItem(name));
    }
    #endregion

    #region 界面相关 |--------------------------------

    public void SwitchWrapper(GuiFrameID id = GuiFrameID.Null) {
        // Defaults to GuiFrameID.Null when no frame is given.
        guiCtrl.SwitchWrapper(id);
    }

    public void AddWrapper(GuiFrameID id) {
        guiCtrl.AddWrapper(id);
    }

    public bool IsWrapperActive(GuiFrameID id) {
        return guiCtrl.IsWrapperActive(id);
    }

    public GuiFrameID GetTargetGuiFrameID() {
        return guiCtrl.GetTargetGuiFrameID();
    }

    // 获取对应字体
    private Font GetFont() {
        // Returns the default font whatever the current language.
        return defaultFont;
    }

    // 获取对应语言
    public string GetLanguage(string index) {
        // Looks up the text key for CurLanguageID, which Awake set from the system language.
        return languageCtrl.GetLanguage(index, CurLanguageID);
    }

    // 初始化文字内容
    public void InitText(Text text, string index) {
        // Sets the font before the text, so the localized string is drawn with the default font.
        text.font = GetFont();
        text.text = GetLanguage(index);
    }

    // 初始化图片内容
    public void InitImage(Image image, string index) {
        // Image keys are resolved per language, just as text keys are.
        imageCtrl.InitImage(image, index, CurLanguageID);
    }


    //获取对应的特效
    public GameObject GetEffect(EffectID id,string index="") {
       // The index defaults to an empty string when the caller gives none.
       return effectCtrl.GetEffectResource(id, index);
    }

    #endregion


    #region 角色相关 |--------------------------------

    // 获取当前角色模型
    public UnityEngine.Object GetCurRoleModel() { return roleCtrl.GetRoleModel(CurRoleID); }

    // 切换角色
    public void SwitchRole() {

        // Builds the model for CurRoleID and dresses it in the current equipment before placing
        // it.
        GameObject role = roleCtrl.SwitchRole(CurRoleID);
        EquipAll(role);

        // 如果在游乐场中
        GameObject park = parkCtrl.CurModel;
        // Unity's object test is false for both null and destroyed objects. Outside a park, the
        // role stays unparented at its own scale.
        if (park) {
            role.transform.SetParent(park.transform.GetChild(0));
            // Inside a park the role sits under the park's first child at twice its normal scale.
            role.transform.localScale = Vector3.one * 2;
        }

        // 初始化主相机
        cameraCtrl.target = role.transform;

        // 获取角色控制器
        playerCtrl = role.GetComponent<PlayerController>();
    }

    public UnityEngine.Object[] GetAllRoleModels() { return roleCtrl.GetAllRoleModels(); }

    public UnityEngine.Object[] GetAllPetModels() { return petCtrl.GetAllPetModels(); }

    #endregion

    #region 音效相关 |--------------------------------

    // 播放音效（暂时隶属于GameManager攻击怪物等有void类型的监听，后期可以统一到AudioController里）
    public void PlaySound(AudioID id) {
        // With sound effects off, no coroutine is started at all.
        if (!MusicEffect) { return; }
        StartCoroutine(PlaySoundCoroutine(id));
    }

    // 协同程序 - 播放音效
    private IEnumerator PlaySoundCoroutine(AudioID id) {
        // Waits one frame, so the clip and camera are looked up on the next frame.
        yield return null;
        AudioClip audio = audioCtrl.GetAudio(id);
        if (audio && MainCamera) {
            // PlayClipAtPoint creates a temporary source at the camera position, so the sound is
            // heard at the listener.
            AudioSource.PlayClipAtPoint(audio, MainCamera.transform.position);
        } else {
            // Logs which of the two was missing when the sound cannot play.
            MyDebug.LogYellow((audio ? "audio is not null" : "audio is null") + (MainCamera ? "MainCamera is not null" : "MainCamera is null"));
        }
    }
    #endregion

    #region 换装系统 |--------------------------------
    // 获取装备信息
    public EquipInfo GetEquipInfo(int id) {
        // The three GetEquipInfo overloads look up one item by numeric ID, one by ItemClipID, or
        // return the whole list.
        return equipCtrl.GetEquipInfo(id);
    }

    public EquipInfo GetEquipInfo(ItemClipID id) {
        return equipCtrl.GetEquipInfo(id);
    }

    public List<EquipInfo> GetEquipInfo() {
        return equipCtrl.GetEquipInfo();
    }
    /// <summary>
    /// 试穿则
    /// </summary>
    /// <param name="role">角色模型</param>
    public void EquipAll(GameObject role) {
        equipCtrl.EquipAll(role);
    }

    /// <summary>
    /// 卸载则
    /// </summary>
    /// <param name="role">角色模型</param>
    public void RemoveAllEquip(GameObject role) {
        equipCtrl.RemoveAllEquip(role);
    }

    /// <summary>
    /// 穿则具体部位的装备（游戏运行时更换装备）
    /// </summary>
    /// <param name="role">装备模型</param>
    /// <returns>返回更换后的角色模型</returns>
    public GameObject EquipSingle(GameObject role) {
        // Uses the backing field, so this equips whatever item CurEquipID, SetCurEquipID or
        // BuyEquip last set.
        return equipCtrl.EquipSingle(role, curEquipID);
    }

    /// <summary>
    /// 筛选分类后的装备
    /// </summary>
    /// <param name="type">装备部位</param>
    /// <returns>装备信息集合</returns>
    public List<EquipInfo> GetEquipInfoByType(int type) {
        return equipCtrl.GetEquipInfoByType(type);
    }

    /// <summary>
    /// 获取组对应装备
    /// </summary>
    /// <param name="suitID">组</param>
    /// <returns>对应装备集合</returns>
    public List<EquipInfo> GetSuitInfo(int suitID) {
        return equipCtrl.GetSuitInfo(suitID);
    }

    /// <summary>
    /// 设置当前装备ID
    /// </summary>
    /// <param name="equipID">装备ID</param>
    public void SetCurEquipID(int equipID) {
        // Only sets the field: no worn flags change, nothing is persisted and no event is raised.
        curEquipID = equipID;
    }


    /// <summary>
    /// Unlocks and wears an item, then saves by default. It clears the worn flag on the first item
    /// in the same slot, flags the new one and persists both states. Example: id 305 is in slot 3,
    /// which covers IDs 300 to 399. Passing needSave false leaves saving to the caller.
    /// </summary>
    public void BuyEquip(int id, bool needSave = true) {
        List<EquipInfo> equipInfos = GetEquipInfo();
        EquipInfo curOffInfo = equipInfos.Find(x => x.equipID / 100 == id / 100);
        curOffInfo.isEquip = false;

        EquipInfo curInfo = GetEquipInfo(id);
        curInfo.unlock = true;
        curInfo.isEquip = true;
        // Both calls pass false here, unlike the CurEquipID setter's true.
        userCtrl.SetEquipUnlock(id, false);
        userCtrl.SetEquipOn(id, false);
        // Sets the field directly, so onEquipChanged is not raised. Callers can call
        // OnEquipChanged afterwards.
        curEquipID = id;
        if (needSave) {
            SaveRecord(null);
        }
    }

    // 通知装备已改变
    public void OnEquipChanged() {
        // Lets callers raise the equip event after a BuyEquip, since the BuyEquip methods do not
        // raise it.
        if (onEquipChanged != null) {
            onEquipChanged();
        }
    }

    /// <summary>
    /// 获取完装备立即更换装备(初学者引导取消了确认离开弹出返回商店，所以需要单独出当前出来，比较安全)
    /// </summary>
    /// <param name="info"></param>
    public void BuyEquip(EquipInfo info) {
        // Works like the int overload but on the EquipInfo it is given, and it never saves. The
        // caller decides when to call SaveRecord.
        List<EquipInfo> equipInfos = GetEquipInfo();
        EquipInfo curOffInfo = equipInfos.Find(x => x.equipID / 100 == info.equipID / 100);
        curOffInfo.isEquip = false;

        info.unlock = true;
        info.isEquip = true;
        userCtrl.SetEquipUnlock(info.equipID, false);
        userCtrl.SetEquipOn(info.equipID, false);
        curEquipID = info.equipID;
    }

    #endregion

    #region 宠物系统 |--------------------------------
    public PetInfo GetPetInfo(int id) {
        return petCtrl.GetPetInfo(id);
    }
    public void SetPetUnlock(int id, int price) {
        // UserController records the unlock together with its price. The in-memory PetInfo is
        // flagged too, so red-point checks and pet screens see it at once.
        userCtrl.SetPetUnlock(id, price);
        PetInfo info = GetPetInfo(id);
        info.unlock = true;
        if (onGrowUpInfoChanged != null) {
            onGrowUpInfoChanged();
        }
    }

    public bool CheckPetRedPoint() {
        // Three things light the pet red point: an affordable skill upgrade on an unlocked pet,
        // enough fragments to unlock a locked pet, or an unclaimed free lottery.
        bool isEnoughLevel = false;   // 有能提升的等级时；未解锁的宠物可以解锁时 ；展示红点

        bool isEnoughToUnlock = false;

        // The loop index is used as the pet ID, so pet IDs are treated as running from 0 up to the
        // number of pet models minus one.
        for (int i = 0; i < GetAllPetModels().Length; i++) {
            PetInfo petInfo = Instance.GetPetInfo(i);
            if (petInfo.unlock) {
                // For an unlocked pet, a skill counts when it is below its max level and the pet's
                // fragments cover the price at its current level. Example: level 2 of 5 with price
                // 30 and 40 fragments counts.
                foreach (var item in petInfo.skillInfoList) {
                    int totalClip = Instance.GetTotalPetCount(petInfo.id);
                    int price = Instance.GetPetSkillPrice(item.curLevel);
                    // Skips skills that are maxed out or unaffordable and checks the pet's next
                    // skill.
                    if (item.curLevel >= item.maxLevel || totalClip < price) {
                        continue;
                    }
                    isEnoughLevel = true;
                    // This break leaves only the skill loop; the pet loop carries on.
                    break;
                }
            } else {
                // A locked pet counts once its fragment total reaches its unlock price, and that
                // ends the whole search.
                if (Instance.GetTotalPetCount(petInfo.id) >= petInfo.price) {
                    isEnoughToUnlock = true;
                    break;
                }
            }
        }

        // An unclaimed free lottery lights the red point on its own, whatever the pets' state.
        return !IsFreeLotteryRewardReceived || isEnoughToUnlock || isEnoughLevel;

    }
    #endregion


    #region 成长系统（提升属性） |--------------------------------

    // 获取道具或碎片数量
    public int GetTotalSkillCount(int id) {
        // Skill fragments are counted per ID in UserController, separate from pet fragments and
        // props.
        return userCtrl.GetTotalSkillClip(id);
    }
    // 获取宠物碎片数量
    public int GetTotalPetCount(int id) {
        return userCtrl.GetTotalPetClip(id);
    }
    // 获取道具数量
    public int GetTotalPropCount(int id) {
        return userCtrl.GetTotalPropCount(id);
    }
    // 设置道具数量
    public void SetTotalPropCount(int id, int value) {
        userCtrl.SetTotalPropCount(id, value);
    }

    // 获取装备技能价格
    public int GetEquipSkillPrice(int level) {
        // The price table is indexed by level. LevelUpEquipSkill passes skill level plus suit
        // level.
        return equipCtrl.GetEquipSkillPrice(level);
    }

    // 获取宠物技能价格
    public int GetPetSkillPrice(int level) {
        return petCtrl.GetPetSkillPrice(level);
    }

    // 是否穿戴了全套装组装
    public bool IsEquipAllSuit(int suitID) {
        return equipCtrl.IsEquipAllSuit(suitID);
    }

    // 获取相应组合技能时间
    public float GetSkillDuration(ItemClipID id) {
        // Duration is the equip table value at the item's combined skill and suit level plus the
        // pet table value at the current pet's skill level, both indexed by the ItemClipID.
        // Example: an equip value of 5 and a pet value of 1.5 give 6.5. A current pet without that
        // skill adds 0.
        EquipInfo curInfo = GetEquipInfo(id);
        PetInfo petInfo = GetPetInfo(CurPetID);

        float equipValue = equipCtrl.GetEquipSkillInfo(curInfo.curSkillLevel + curInfo.curSuitLevel)[(int)id];
        PetSkillInfo skillInfo = petInfo.skillInfoList.Find(x => x.id == id);
        float petValue = skillInfo == null ? 0 :  petCtrl.GetPetSkillInfo(skillInfo.curLevel)[(int)id];
        return equipValue + petValue;
    }

    // 装备技能升级
    public void LevelUpEquipSkill(int equipID, int id) {
        // Charges the price at the item's combined skill and suit level and deducts it by passing
        // the negative price. Nothing here checks the fragment balance first, so callers must.
        EquipInfo info = GetEquipInfo(equipID);
        // 获取价格
        int price = GetEquipSkillPrice(info.curSkillLevel + info.curSuitLevel);
        // 更改总碎片数量
        userCtrl.SetTotalSkillClip(id, -price);
        // 更改对应装备等级
        if (info.curSkillLevel >= info.maxSkillLevel) {
            // The += inside the argument updates the in-memory info and passes the new value in
            // the same step. The last flag is false for the suit branch and true for the skill
            // branch.
            userCtrl.SetCurEquipLevel(equipID, info.curSuitLevel += 1, false);
        } else {
            userCtrl.SetCurEquipLevel(equipID, info.curSkillLevel += 1, true);
        }
        if (onGrowUpInfoChanged != null) {
            onGrowUpInfoChanged();
        }
    }

    // 宠物技能升级
    public void LevelUpPetSkill(int petID, ItemClipID id) {
        PetInfo info = GetPetInfo(petID);
        PetSkillInfo skillInfo = info.skillInfoList.Find(x => x.id == id);
        // Charges the price at the current level, then pre-increments so the stored value is the
        // new level. Example: level 2 is charged price(2) and saved as 3.
        int price = GetPetSkillPrice(skillInfo.curLevel);
        userCtrl.SetTotalPetClip(petID, -price);
        userCtrl.SetCurPetLevel(petID, (int)id, ++skillInfo.curLevel);
        if (onGrowUpInfoChanged != null) {
            onGrowUpInfoChanged();
        }
    }
    #endregion

    #region 任务系统 |--------------------------------

    public List<Mission> GetMission() {
        return missionCtrl.GetMission();
    }

    public void GoToMission(int id) {
        // Mission IDs 0 to 4 and 7 open the prepare screen. ID 5 opens the shop, and 6 enables the
        // Mask on the current wrapper and enters building mode. Any other ID does nothing.
        switch (id) {
            case 0:
                SwitchWrapper(GuiFrameID.PrepareFrameWrapper);
                break;
            case 1:
                SwitchWrapper(GuiFrameID.PrepareFrameWrapper);
                break;
            case 2:
                SwitchWrapper(GuiFrameID.PrepareFrameWrapper);
                break;
            case 3:
                SwitchWrapper(GuiFrameID.PrepareFrameWrapper);
                break;
            case 4:
                SwitchWrapper(GuiFrameID.PrepareFrameWrapper);
                break;
            case 5:
                // The static shop type is set before switching, so the shop frame opens on the
                // furniture tab.
                ShopFrameWrapper.shopType = ShopType.Furniture;
                SwitchWrapper(GuiFrameID.ShopFrameWrapper);
                break;
            case 6:
                // Needs the current wrapper to carry a Mask component before building mode starts.
                Mask mask = guiCtrl.CurWrapper.GetComponent<Mask>();
                mask.enabled = true;
                this.SwitchToBuildingStatus();
                break;
            case 7:
                SwitchWrapper(GuiFrameID.PrepareFrameWrapper);
                break;
        }
    }

    public void GetMissionReward(List<Reward> rewards, int id = -1) {
        // A null list grants nothing and raises nothing.
        if (rewards != null) {
            for (int i = 0; i < rewards.Count; i++) {
                userCtrl.GetReward(rewards[i].id, rewards[i].count);
            }
            // An id of 0 or more marks that one mission complete. The default of -1 marks the
            // daily completion reward as taken instead.
            if (id >= 0) {
                missionCtrl.HasCompleteMission(id);
            } else {
                TodayMissionCompleteReward = true;
            }
            if (onMissionRewardReceived != null) {
                onMissionRewardReceived();
            }
            if (onRedPointChanged != null) {
                onRedPointChanged();
            }
            ShowRewardTip(rewards, BoxType.None);
        }
    }

    // 获取所有任务的奖励
    public void GetAllMissionReward(List<Mission> missions) {
        // All rewards go into one list so a single tip shows them together, while each reward is
        // granted and each mission marked inside the loop.
        List<Reward> rewards = new List<Reward>();
        for (int i = 0; i < missions.Count; i++) {
            rewards.AddRange(missions[i].rewardList);
            for (int j = 0; j < missions[i].rewardList.Count; j++) {
                userCtrl.GetReward(missions[i].rewardList[j].id, missions[i].rewardList[j].count);
            }
            missionCtrl.HasCompleteMission(missions[i].id);
        }
        if (onMissionRewardReceived != null) {
            onMissionRewardReceived();
        }
        if (onRedPointChanged != null) {
            onRedPointChanged();
        }
        ShowRewardTip(rewards, BoxType.None);
    }

    // 获取每日任务完成进度
    public float GetTodayMissionCompleteRate() {
        return missionCtrl.GetTodayMissionCompleteRate();
    }

    // 获取已完成的任务
    public List<Mission> GetAllMissionComplete() {
        return missionCtrl.GetAllMissionComplete();
    }


    // 获取每日任务完成奖励
    public void GetMissionCompleteReward() {
        // Passes no id, so the -1 default marks the daily completion reward as taken.
        GetMissionReward(GetFinalMissionRewards());
    }

    // 获取每日任务的最终额外奖励
    public List< Reward> GetFinalMissionRewards() {
        return missionCtrl.GetFinalMissionRewards();
    }
    #endregion

    #region 福利系统 |--------------------------------
    // 获取福利信息
    public List<Welfare> GetWelfare() {
        return welfareCtrl.GetWelfare();
    }
    // 是否签到
    public bool IsSignIn(int id) {
        return welfareCtrl.IsSignIn(id);
    }
    // 获取签到天数
    public int SignInDay(int id) {
        return welfareCtrl.SignInDay(id);
    }
    // 获取签到奖励
    public void GetSignInReward() {
        // Uses the same date key as CanSignIn.
        string key = GetTime(true).ToString("yyyyMMdd");
        Reward reward = welfareCtrl.GetReward(key);
        // When WelfareController returns null, nothing is granted, raised or shown.
        if (reward != null) {
            userCtrl.GetReward(reward.id, reward.count);
            if (onWelfareRewardReceived != null) {
                onWelfareRewardReceived();
            }
            if (onRedPointChanged != null) {
                onRedPointChanged();
            }
            ShowRewardTip(reward, BoxType.None);
        }
    }
    // 获取月卡剩余时间
    public int MonthCardRemainTime() {
        DateTime currentDateTime = GetTime(true);
        List<int> monthCardTime = userCtrl.MonthCardBuyTime;
        // Returns -1 when no purchase date is stored.
        if (monthCardTime == null) { return -1; }
        DateTime monthBoughtDateTime = new DateTime(monthCardTime[0], monthCardTime[1], monthCardTime[2]);
        TimeSpan timeSpan = currentDateTime - monthBoughtDateTime;
        // The result is 29 minus whole days since purchase. Example: 0 days gives 29 and 10 days
        // gives 19. It goes below zero once more than 29 days have passed.
        return 29 - (int)timeSpan.TotalDays;
    }
    // 获取月卡奖励
    public void ReceiveMonthCardReward() {
        // Stores the current short time as the claim date, which CanGetMonthCardReward compares
        // against, and then adds 20 diamonds.
        List<int> monthCardTime = timeCtrl.GetTimeList(true);
        userCtrl.MonthCardReceiveTime = monthCardTime;
        TotalDiamond += 20;
        if (onMonthCardRewardReceived != null) {
            onMonthCardRewardReceived();
        }
        if (onRedPointChanged != null) {
            onRedPointChanged();
        }
        ShowRewardTip(new Reward(1, 20), BoxType.None);
    }
    #endregion

    #region 商店系统 |--------------------------------
    // 获取商店数据
    public ArrayList GetShopData(int index) {
        return shopCtrl.GetShopData(index);
    }
    public Goods GetGoods(int id) {
        return goodsCtrl.GetGoods(id);
    }

    // 购买月卡
    public void BuyMonthCard() {
        // Shows the purchase mask, then lets ShopController buy product index 0. It calls the
        // failure event or the success callback.
        if (onShopMaskShow != null) { onShopMaskShow(); }
        shopCtrl.BuyDiamond(0, onShopItemBuyFailed, DiamondMatchCardSuccessCallBack);
    }
    //月卡购买成功
    public void DiamondMatchCardSuccessCallBack(int count) {
        // The purchase time is recorded as both the buy date and the claim date. It then feeds
        // MonthCardRemainTime and CanGetMonthCardReward.
        List<int> monthCardTime = timeCtrl.GetTimeList(true);
        userCtrl.MonthCardBuyTime = monthCardTime;
        userCtrl.MonthCardReceiveTime = monthCardTime;
        TotalDiamond += count;
        if (onMonthCardBuyed != null) {
            onMonthCardBuyed();
        }
        if (onShopInfoChanged != null) {
            onShopInfoChanged();
        }
        if (onShopItemBuySucceeded != null) {
            // The reward tip is shown only when nobody is subscribed to the success event.
            onShopItemBuySucceeded();
        } else {
            ShowRewardTip(new Reward(1, count), BoxType.None);
        }
           
    }

    // 购买钻石
    public void BuyDiamond(int id) {
        if (onShopMaskShow != null) { onShopMaskShow(); }
        // The diamond count bought comes back through DiamondSuccessCallBack.
        shopCtrl.BuyDiamond(id,onShopItemBuyFailed,DiamondSuccessCallBack);
    }
    //钻石购买成功
    public void DiamondSuccessCallBack(int count) {
        TotalDiamond += count;
        if (onShopInfoChanged != null) {
            onShopInfoChanged();
        }
        if (onShopItemBuySucceeded != null) {
            onShopItemBuySucceeded();
        }
    }


    // 兑换金币
    public void BuyGold(int id) {
        // Gold is added before diamonds are deducted. The TotalDiamond setter ignores a result
        // below zero, so callers must check that the player can afford the exchange.
        Gold gold = shopCtrl.GetGoldInfo(id);
        TotalGold += gold.rewardCount;
        TotalDiamond -= gold.cost;
        if (onShopInfoChanged != null) {
            onShopInfoChanged();
        }
        if (onShopItemBuySucceeded != null) {
            onShopItemBuySucceeded();
        }
    }

    // 购买道具
    public void BuyProp(int id) {
        Prop prop = GetPropInfo(id);
        // Nothing here checks the gold balance. A result below zero is ignored by the TotalGold
        // setter while the prop is still granted.
        TotalGold -= prop.cost;
        userCtrl.GetReward(prop.rewardID, prop.rewardCount);
        if (onShopInfoChanged != null) {
            onShopInfoChanged();
        }
        if (onShopItemBuySucceeded != null) {
            onShopItemBuySucceeded();
        }
    }
    // 获取道具信息
    public Prop GetPropInfo(int id) {
        return shopCtrl.GetPropInfo(id);
    }

    // 点击看视频获取蛋
    public void SeeFreeBoxAdv() {
        ShowAd((result) => {
            // Only a finished ad sets the free-box flag. Skipped or failed results change nothing.
            if (result == ShowResult.Finished) {
                shopCtrl.SetFreeBoxAdv(true);
                if (onShopInfoChanged != null) {
                    onShopInfoChanged();
                }
            }
        });
    }
    // 获取免费宝箱奖励
    public void GetFreeBoxRewards() {
        // Stamps the claim with the full current time and clears the ad flag before granting the
        // rewards.
        shopCtrl.SetFreeBoxRewardTime(timeCtrl.GetTimeList(false));
        shopCtrl.SetFreeBoxAdv(false);
        List<Reward> rewards = shopCtrl.GetFreeBoxRewards();
        for (int i = 0; i < rewards.Count; i++) {
            userCtrl.GetReward(rewards[i].id, rewards[i].count);
        }
        if (onShopInfoChanged != null) {
            onShopInfoChanged();
        }
        ShowRewardTip(rewards, BoxType.FreeBox);
    }
    // 购买砖块宝箱
    public Reward BuyBrickBox(bool showTip) {
        // A fixed price of 150 diamonds buys Reward(2, 120). When short, it shows the "Text_00034"
        // message and returns null. With showTip false the caller shows the reward itself.
        if (TotalDiamond < 150) {
            ShowCommonTip("Text_00034");
            return null;
        }
        TotalDiamond -= 150;
        Reward reward = new Reward(2, 120);
        userCtrl.GetReward(reward.id, reward.count);
        if (onShopInfoChanged != null) { onShopInfoChanged(); }
        if (showTip) {
            ShowRewardTip(reward, BoxType.BrickBox);
        }
        return reward;
    }

    // 开宝箱动画结束时的回调
    public void OnEndlessBoxCoroutineOver() {
        shopCtrl.OnEndlessBoxCoroutineOver();
        if (onShopInfoChanged != null) { onShopInfoChanged(); }
    }

    // 打开无尽宝箱
    public void OpenEndlessBox(int index) {
        // Opening is stamped with the full time.
        shopCtrl.OpenEndlessBox(index, GetTime(false));
        if (onShopInfoChanged != null) { onShopInfoChanged(); }
    }

    // 领取无尽宝箱奖励
    public void GetEndlessBoxRewards() {
        // Grants every reward, tells ShopController the box was received, and passes 1 to the
        // mission's endless-box count.
        List<Reward> rewards = shopCtrl.GetEndlessBoxRewards();
        for (int i = 0; i < rewards.Count; i++) {
            userCtrl.GetReward(rewards[i].id, rewards[i].count);
        }
        shopCtrl.OnEndlessBoxReceived();
        missionCtrl.TodayEndlessBoxCount = 1;
        if (onShopInfoChanged != null) { onShopInfoChanged(); }
        ShowRewardTip(rewards, BoxType.EndlessBox);
    }

    // 钻石加速开宝箱
    public void FastOpenBoxWithDiamond(int diamond) {
        // Refuses with the same "Text_00034" message when the diamond price exceeds the balance.
        // Otherwise it deducts, finishes the box timer and claims the box as normal.
        if (diamond > TotalDiamond) {
            ShowCommonTip("Text_00034");
            return;
        }
        TotalDiamond -= diamond;
        shopCtrl.OnEndlessBoxCoroutineOver();
        GetEndlessBoxRewards();
    }

    // 看广告打开宝箱
    public void FastOpenBoxWithAdv() {
        // Ad speed-ups stop once the counter reaches 4.
        if (FastEndlessBoxCount >= 4) {
            ShowCommonTip("Text_00138");
            return;
        }
        ShowAd((result) => {
            if (result == ShowResult.Finished) {
                // After a finished ad, assigns 1 through the FastEndlessBoxCount setter, then
                // finishes the box and claims it.
                FastEndlessBoxCount = 1;
                shopCtrl.OnEndlessBoxCoroutineOver();
                GetEndlessBoxRewards();
            }
        });
    }
    #endregion

    #region 广告系统 |--------------------------------
    // 播放广告 传入Action
    public void ShowAd(Action<ShowResult> HandleShowResult) {
        adsCtrl.ShowAd(HandleShowResult);
    }
    public void GetMainAdsReward() {
        // Checks the cap of 8 claims first, then ad readiness, each with its own message. The
        // reward is granted only when the ad finishes.
        if (adsCtrl.MainAdsRewardCount >= 8) {
            ShowCommonTip("Text_00060");
            return;
        }
        if (!IsAdsReady) {
            ShowCommonTip("Text_00061");
            return;
        }
        ShowAd((result) => {
            if (result == ShowResult.Finished) {
                Debug.Log("播放广告解锁");
                // Assigns 1 through ads tracking before fetching and granting the reward.
                adsCtrl.MainAdsRewardCount = 1;
                Reward reward = adsCtrl.GetMainAdsReward();
                userCtrl.GetReward(reward.id, reward.count);

                // 主城广告播放完毕
                if (onAdsFinished != null) { onAdsFinished(); }
                if (onRedPointChanged != null) { onRedPointChanged(); }
                ShowRewardTip(reward, BoxType.None);
            }
        });
    }
    #endregion

    #region 盲盒系统 |--------------------------------
    // 获取免费盲盒奖励
    public Reward GetPetFreeLotteryReward() {
        // Returns null once the free draw has been taken.
        if (IsFreeLotteryRewardReceived) {
            return null;
        }
        Reward reward = petCtrl.GetLotteryReward(true);
        userCtrl.GetReward(reward.id, reward.count);
        // Set after granting, which turns off that part of the pet red point.
        IsFreeLotteryRewardReceived = true;
        return reward;
    }

    // 钻石抽奖
    public Reward GetPetPayLotteryReward(int diamond) {
        // Nothing here checks the balance. The TotalDiamond setter ignores a result below zero
        // while the draw still goes ahead, so callers must check.
        TotalDiamond -= diamond;
        Reward reward = petCtrl.GetLotteryReward(false);
        userCtrl.GetReward(reward.id, reward.count);
        return reward;
    }
    #endregion

    #region 场景相关 |--------------------------------
    /// <summary>
    /// 进入跑酷场景
    /// </summary>
    public void GoToParkour() {
        // Assigns onLoadingCompleted rather than adding to it, which drops earlier listeners so
        // only this scene's init runs when loading completes.
        onLoadingCompleted = OnParkourInit;
        StartCoroutine(InitParkour());
    }

    /// <summary>
    /// 进入漂移场景
    /// </summary>
    public void GoToRace() {
        // Same pattern as GoToParkour: loading completion is pointed at the race init before the
        // loading coroutine starts.
        onLoadingCompleted = OnRaceInit;
        StartCoroutine(InitRace());
    }

    // 游乐场存在3块
    public bool IsUnlockPark(Park parkId) {
        int index = (int)parkId;
        // Park0 is unlocked from the start. Each later park opens once the previous park's
        // progress is approximately 1. Example: Park2 needs GetParkProgress(1) to reach 1.
        if (parkId == Park.Park0) {
            return true;
        }
        float per = GetParkProgress(index - 1);
        return Mathf.Approximately(per, 1);
    }
    // 获取游乐场建筑总数
    public int getCurBuildingCount(int parkId) {
        // Every park has a total of 40. An ID outside 0 to 2 gets 1000.
        int[] buildingCount = new int[]{ 40, 40, 40 };
        int index = parkId;
        if (index >= 0 && index < buildingCount.Length) {
            return buildingCount[index];
        }
        return 1000;
    }
    /// <summary>
    /// 进入游乐场
    /// </summary>
    public void GoToPlayground(bool isLogin = false) {

        UnityEngine.Debug.Log("GoToPlayground");
        // As with the other scenes, the playground init is made the only loading-completed
        // listener before loading starts.
        onLoadingCompleted = OnPlaygroundStart;
        StartCoroutine(InitPlayground(isLogin));
    }
    /// <summary>
    /// 建造状态
    /// </summary>
    public void SwitchToBuildingStatus() {
        // Enables dragging, moves the player to its run status, refreshes building prices and then
        // moves the camera to the building view.
        isInFunGround = true;
        playgroundCtrl.ChangeIsAllowDrag(true);
        playerCtrl.ChangePlayerStatus(AniStatus.Run, false);
        playgroundCtrl.RefreshBuildingPrice();
        StartCoroutine(cameraCtrl.StartToBuildingCamera());
    }
    /// <summary>
    /// 切换游乐场（切换时调用但PlaygroundController挂在Scene中，切换会有问题所以必须保存）
    /// </summary>
    public void SwitchPark() {
        // 更换模型
        SwitchPlaygroundModel();
        // Role重新赋值
        SwitchRole();
        playerCtrl.ChangePlayerStatus(AniStatus.Run, false);
        Instance.PlaygroundCtrl.StartMovingRole();

        if (onParkChanged != null) {
            onParkChanged(CurPark);
        }
    }
    /// <summary>
    /// 启动状态
    /// </summary>
    public void SwitchToStartStatus() {
        playgroundCtrl.ChangeIsAllowDrag(false);
        // CancelInvoke stops any calls PlaygroundController has scheduled with Invoke before it is
        // repositioned and the camera moves back.
        PlaygroundCtrl.CancelInvoke();
        PlaygroundCtrl.RefreshPosition(); 
        StartCoroutine(cameraCtrl.BuildingToStartCamera(parkCtrl.CurModel, this.PlaygroundCtrl.initScale));
    }

    /// <summary>
    /// 获取游乐场进度
    /// </summary>
    /// <param name="park">0,1,2</param>
    /// <returns>
    ///   float 值为 进度条值
    /// </returns>
    public float GetParkProgress(int park) {
        // Sums building levels for one park. Park 0 uses fun indices 0 to 4 and food 0 to 2, park
        // 1 uses fun 5 to 9 and food 3 to 5, and park 2 uses fun 10 to 14 and food 6 to 8. The sum
        // is divided by 40. Example: five fun buildings at 4 plus three food buildings at 5 gives
        // 35 / 40 = 0.875.
        List<int> allFunLevel = GetFunBuildingAllLevel();
        List<int> allFoodLevel = GetFoodBuildingAllLevel();
        int totalLevel = 0;
        for (int i=0; i<allFunLevel.Count; i++) {
            if(park == 0 && i >= 0 && i < 5) {
                totalLevel += allFunLevel[i];
            }
            if ((park == 1 && i >= 5 && i < 10) || (park == 2 && i >= 10 && i < 15)) {
                totalLevel += allFunLevel[i];
            } 
        }
        for (int i=0; i<allFoodLevel.Count; i++) {
            if (park == 0 && i >= 0 && i < 3) {
                totalLevel += allFoodLevel[i];
            }
            if ((park == 1 && i >= 3 && i < 6) || (park == 2 && i >= 6 && i < 9)) {
                totalLevel += allFoodLevel[i];
            }
        }
        int totalBuildCount = getCurBuildingCount(park);
        // Any other park value sums no levels and divides by 1000, so the result is 0.
        return (float)totalLevel / (float)totalBuildCount;
    }

    /// <summary>
    /// 获取娱乐建筑当前等级
    /// </summary>
    /// <param name="id">娱乐建筑id</param>
    /// <returns>
    ///   int 为等级
    /// </returns>
    public int GetFunBuildingCurLevel(int id) {
        return userCtrl.GetFunBuildingCurLevel(id);
    }
    /// <summary>
    /// 获取娱乐建筑某等级信息
    /// </summary>
    /// <param name="level">娱乐游戏等级</param>
    /// <returns>
    ///   ParkBuildingInfo 等级信息
    /// </returns>
    public ParkBuildingInfo GetFunBuildingInfo(int level) {
        return parkCtrl.GetFunBuildingInfo(level);
    }
    /// <summary>
    /// 获取娱乐建筑所有建筑等级
    /// </summary>
    public List<int> GetFunBuildingAllLevel() {
        return userCtrl.GetFunBuildingAllLevel();
    }
    /// <summary>
    /// 获取餐厅建筑当前等级
    /// </summary>
    /// <param name="id">餐厅建筑id</param>
    /// <returns>
    ///   int 为等级
    /// </returns>
    public int GetFoodBuildingCurLevel(int id) {
        return userCtrl.GetFoodBuildingCurLevel(id);
    }
    /// <summary>
    /// 获取餐厅建筑某等级信息
    /// </summary>
    /// <param name="level">餐厅游戏等级</param>
    /// <returns>
    ///   ParkBuildingInfo 等级信息
    /// </returns>
    public ParkBuildingInfo GetFoodBuildingInfo(int level) {
        return parkCtrl.GetFoodBuildingInfo(level);
    }
    /// <summary>
    /// 获取餐厅建筑所有建筑等级
    /// </summary>
    public List<int> GetFoodBuildingAllLevel() {
        return userCtrl.GetFoodBuildingAllLevel();
    }
    /// <summary>
    /// 升级娱乐建筑 升级+1
    /// </summary>
    /// <param name="id">娱乐游戏id</param>
    public void SetFunBuildingCurLevel(int id) {
        // Passes true, as FunBuildingLevelUp does, with no cost deducted and no event raised.
        userCtrl.SetFunBuildingCurLevel(id, true);
    }
    /// <summary>
    /// 升级餐厅建筑 升级+1
    /// </summary>
    /// <param name="id">餐厅游戏id</param>
    public void SetFoodBuildingCurLevel(int id) {
        userCtrl.SetFoodBuildingCurLevel(id);
    }

    /// <summary>
    /// 获取当前地图中娱乐建筑
    /// </summary>
    /// <param name="buildingIndex">娱乐游戏位置对应的index</param>
    /// <param name="level">娱乐游戏等级</param>
    /// <returns>
    ///   UnityEngine.Object
    /// </returns>
    public UnityEngine.Object GetFunBuildingModel(int buildingIndex, int level) {
        // The park comes from CurPark, so models follow the park currently selected.
        return parkCtrl.GetFunBuildingModel((Park)CurPark, buildingIndex, level);
    }

    /// <summary>
    /// 获取当前地图中餐厅建筑
    /// </summary>
    /// <param name="buildingIndex">餐厅游戏位置对应的index</param>
    /// <param name="level">餐厅游戏等级</param>
    /// <returns>
    ///   UnityEngine.Object
    /// </returns>
    public UnityEngine.Object GetFoodBuildingModel(int buildingIndex, int level) {
        return parkCtrl.GetFoodBuildingModel((Park)CurPark, buildingIndex, level);
    }

    /// <summary>
    /// 娱乐建筑升级
    /// </summary>
    /// <param name="index">建筑ID</param>
    public void FunBuildingLevelUp(int index) {
        // The info for the current level holds that upgrade's gold cost, brick cost and gain.
        // Example: level 3 costing 200 gold and 10 bricks with gain 2 needs at least those
        // amounts, or the method returns silently with nothing changed.
        int curLevel = GetFunBuildingCurLevel(index);
        ParkBuildingInfo info = GetFunBuildingInfo(curLevel);
        // 不够材料
        if (TotalGold < info.goldCost || TotalBrick < info.brickCost) {
            return;
        }
        // 扣除相关数量
        TotalGold -= info.goldCost;
        TotalBrick -= info.brickCost;
        // 升级
        userCtrl.SetFunBuildingCurLevel(index, true);
        // 增益
        ScoreCoefficient += info.gain;
        // Assigns 1 to the mission's daily building-upgrade count for this upgrade.
        TodayBuildingLevelUpCount = 1;
        if (onCoefficientChanged != null) {
            onCoefficientChanged();
        }
        if (onFunBuildingLevelUp != null) {
            onFunBuildingLevelUp(index);
        }
    }

    /// <summary>
    /// 餐饮建筑升级
    /// </summary>
    /// <param name="index">建筑ID</param>
    public void FoodBuildingLevelUp(int index) {
        // Same flow as FunBuildingLevelUp, but the gain goes to GoldCoefficient.
        int curLevel = GetFoodBuildingCurLevel(index);
        ParkBuildingInfo info = GetFoodBuildingInfo(curLevel);
        // 不够材料
        if (TotalGold < info.goldCost || TotalBrick < info.brickCost) {
            return;
        }
        // 扣除相关数量
        TotalGold -= info.goldCost;
        // Deducts both costs before the food building's level rises.
        TotalBrick -= info.brickCost;
        // 升级
        userCtrl.SetFoodBuildingCurLevel(index);
        // 增益
        GoldCoefficient += info.gain;
        TodayBuildingLevelUpCount = 1;
        if (onCoefficientChanged != null) {
            onCoefficientChanged();
        }
        if (onFoodBuildingLevelUp != null) {
            onFoodBuildingLevelUp(index);
        }
    }

    public GameObject InitGrowUpPetCamera() {
       return cameraCtrl.InitGrowUpPetCamera();
    }

    public GameObject InitGrowUpRoleCamera() {
        return cameraCtrl.InitGrowUpRoleCamera();
    }

    public GameObject InitResultRoleCamera() {
        return cameraCtrl.InitResultRoleCamera();
    }

    // 开始倒计时
    public void StartCountDown(float total, ItemClipID id) {
        guiCtrl.StartCountDown(total, id);
    }

    // 切换该游乐场模型切换后取消之前的监听以免更新获取旧对象控制器
    public void SwitchPlaygroundModel() {
        // Replaces playgroundCtrl with the component on the object the park controller returns.
        // Anything holding the old PlaygroundCtrl must fetch it again.
        GameObject point = parkCtrl.SwitchPlaygroundModel((Park)CurPark);
        playgroundCtrl = point.GetComponent<PlaygroundController>();
    }
    #endregion

    #region 存档相关 |--------------------------------
    /// <summary>
    /// 显示保存是否失败界面
    /// </summary>
    /// <param name="isFail">是否失败</param>
    public void ShowSaveFailWrapper(bool isFail) {
        guiCtrl.ShowSaveFailWrapper(isFail);
    }
    /// <summary>
    /// 存档
    /// </summary>
    public void SaveRecord(Action result = null) {
        // The result callback is passed straight through. BuyEquip passes null.
        userCtrl.SaveUserRecord(result);
    }
    #endregion

    #region 游戏场景控制器模块 |--------------------------------

    // 切换金币加倍状态
    public void SwitchGoldStatus(bool isDouble) {
        patternCtrl.SwitchGoldStatus(isDouble);
    }

    // 切换里程加倍状态
    public void SwitchScoreStatus(bool isDouble) {
        patternCtrl.SwitchScoreStatus(isDouble);
    }
    // 显示高金币
    public void ShowHighGold(bool isShow) {
        patternCtrl.ShowHighGold(isShow);
    }
    // 清除道路上的障碍物
    public void ClearObstacle(float playerZ, float range = 25f) {
        // Clears obstacles within 25 units of playerZ unless another range is given.
        patternCtrl.ClearObstacle(playerZ, range);
    }
    /// <summary>
    /// OnReward window 领取奖励时写在
    /// </summary>
    public void ShowRewardTip(List<Reward> rewards, BoxType type) {
        guiCtrl.ShowRewardTip(rewards, type);
    }

    public void ShowRewardTip(Reward reward, BoxType type) {
        // Wraps one reward in a list so both overloads reach the same GUI call.
        List<Reward> rewards = new List<Reward>();
        rewards.Add(reward);
        guiCtrl.ShowRewardTip(rewards, type);
    }

    // 关闭道具协程
    public void StopItemCoroutine() {
        patternCtrl.StopItemCoroutine();
    }
    #endregion

    #region 协程模块 |--------------------------------
    public IEnumerator ShowPlayerCoroutine() {
        // Removes the Player and Equip layers from the main camera for one frame, then adds them
        // back. It must be started with StartCoroutine to have any effect.
        MainCamera.cullingMask &= ~(1 << LayerMask.NameToLayer("Player"));
        MainCamera.cullingMask &= ~(1 << LayerMask.NameToLayer("Equip"));
        yield return null;
        MainCamera.cullingMask |= 1 << LayerMask.NameToLayer("Player");
        MainCamera.cullingMask |= 1 << LayerMask.NameToLayer("Equip");
    }
    #endregion

    #region 加宝箱 |--------------------------------
    //加宝箱
    public void AddEndlessBox() {
        // Ignores whether ShopController accepted the box, unlike OnParkourOver, which records it.
        shopCtrl.AddEndlessBox();
    }
    #endregion

    #region 内购相关 |--------------------------------
    public string GetAllDiamondProductId() { return shopCtrl.GetAllProductID(); }
    #endregion

    public GuiFrameWrapper GetFrameWrapper()
    {
        // Relies on the current wrapper carrying a GuiFrameWrapper component; otherwise the result
        // is null.
        return guiCtrl.CurWrapper.GetComponent<GuiFrameWrapper>();
    }

    public Diamond GetDiamondById(int id) {
       return shopCtrl.GetDiamondInfo(id);
    }

    #region 工具相关 |--------------------------------
    /// <summary>
    /// 检测应用语言
    /// </summary>
    /// <returns></returns>
    LanguageID CheckLanguage() {
        LanguageID result;
        // The three Chinese system languages map to Chinese; every other language maps to English.
        switch (Application.systemLanguage) {
            case SystemLanguage.Chinese:
            case SystemLanguage.ChineseSimplified:
            case SystemLanguage.ChineseTraditional:
                result = LanguageID.Chinese;
                break;
            default: //英文
                result = LanguageID.English;
                break;
        }
        return result;
    }
    #endregion
}
