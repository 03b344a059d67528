/*
 * Drives the HUD during a run. Each frame it shows score and gold, advances distance and score
 * while the player moves forward, schedules random curve shifts of a global shader offset, and
 * recomputes run speed from distance. Start subscribes to GameManager's pause and death events. A
 * pause opens the give-up dialog, and a death opens the revival panel, where a 5-second countdown
 * ends the run unless the player pays diamonds or finishes an ad. In the props panel, toggles
 * accumulate choices in propIndexList, tempGold and tempCount; on confirm each prop's action runs
 * and its stock or gold cost is deducted. Time.timeScale is set to 0 while dialogs are open.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RunFrameWrapper : GuiFrameWrapper
{
    /// <summary>
    /// Added to the speed once per distance step from SpeedAddEveryDistance.
    /// </summary>
    private float speedAdd = 0.5f;

    /// <summary>
    /// Cap for the distance-based speed, also passed as the sprint speed.
    /// </summary>
    private float speedMax = 15f;

    /// <summary>
    /// Raises the diamond price of each revival and masks the free ad revival after the first one.
    /// </summary>
    private int revivalCount = 0;

    private float invincibleDistance = 400f;

    private float sprintTime = 30f;

    /// <summary>
    /// Multiplies the computed speed; ChangeRecoveryFactor ramps it from 0.6 back to 1 after a
    /// resume.
    /// </summary>
    private float recoveryFactor = 1f;

    private float starterSpeed = 8f;

    /// <summary>
    /// Gold committed to selected props that have no stock; it is only deducted on confirm, and the
    /// displays subtract it meanwhile.
    /// </summary>
    private int tempGold;

    /// <summary>
    /// Stock units reserved per prop by ticked toggles, one entry per prop index.
    /// </summary>
    private int[] tempCount;

    /// <summary>
    /// Rebuilt every Update and also read by SpeedAddEveryDistance while the loop runs.
    /// </summary>
    private float speedTemp;

    private float curvedTime;//曲面变换时间

    private bool highestScoreTip;

    private GameObject giveUpBg;

    private GameObject revivalContentBg;

    private GameObject revivalFreeBtnMask;

    private GameObject propsBg;

    private GameObject propsBtn;

    private Text scoreCount_Text;

    private Text goldCount_Text;

    private Text revivalTip_Text;

    private Text RevivalDiamond_Text;

    private Text totalDiamondCount_Text;

    private Text totalGoldCount_Text;

    private Image revivalShineMask;

    /// <summary>
    /// Full bar size captured in Start; StartCountDown scales its x down from this.
    /// </summary>
    private Vector2 initOffsetMax;

    private RectTransform revivalTimeBar;

    /// <summary>
    /// Prop indexes in the order they were ticked; unticking removes the first matching entry.
    /// </summary>
    private List<int> propIndexList;

    private List<System.Action> propActionList;

    private List<Toggle> propToggleList;

    private SkillCount[] skillCountList;

    private static Dictionary<string, int> jp;

    /// <summary>
    /// The step length depends on speedTemp at the moment it is read: 8 to 10 gives 120, above 10
    /// and below 13 gives 150, 13 to 15 gives 200, anything else 120.
    /// </summary>
    private float SpeedAddEveryDistance
    {
        get
        {
            float speed = speedTemp;
            if (speed >= 8 && speed <= 10)
            {
                return 120f;
            }
            else if (speed > 10 && speed < 13)
            {
                return 150f;
            }
            else if (speed >= 13 && speed <= 15)
            {
                return 200f;
            }
            else
            {
                return 120f;
            }
        }
    }

    private void Start()
    {
        id = GuiFrameID.RunFrameWrapper;
        InitGui();

        revivalCount = 0;
        tempCount = new int[4];
        // Both handlers are removed in OnDestroy so GameManager holds no reference to a destroyed
        // frame.
        GameManager.Instance.onApplicationPause += ApplicationPause;
        GameManager.Instance.onPlayerDead += OnPlayerDead;
        initOffsetMax = revivalTimeBar.offsetMax;

        // The toggle order sets the prop index: toggle i maps to propActionList[i], tempCount[i]
        // and GetPropInfo(i).
        propToggleList = new List<Toggle>(propsBg.GetComponentsInChildren<Toggle>(true));

        skillCountList = GetComponentsInChildren<SkillCount>(true);

        propIndexList = new List<int>();

        // Order here must match the toggles: invincible, gold, score, sprint.
        propActionList = new List<System.Action>();
        propActionList.Add(UseInvincibleProp);
        propActionList.Add(UseGoldProp);
        propActionList.Add(UseScoreProp);
        propActionList.Add(UseSprintProp);

        GameManager.Instance.speed = starterSpeed;
        GameManager.Instance.OnReset();

        // 开始游戏时使用的碎片
        if (GameManager.Instance.PropIndexList != null)
        {
            // Props picked before the run are applied and paid for once, then the list is nulled
            // so nothing reapplies them.
            for (int i = 0; i < GameManager.Instance.PropIndexList.Count; i++)
            {
                int index = GameManager.Instance.PropIndexList[i];
                propActionList[index]();
                ClearPropCount(index);
            }
            GameManager.Instance.PropIndexList = null;
        }
        highestScoreTip = true;

        // The first curve shift comes after about 5 s of forward running.
        curvedTime = 5;
        Shader.SetGlobalVector("_QOffset", Vector4.zero);

        StartCoroutine(RestartCoroutine());
    }

    private void Update()
    {
        scoreCount_Text.text = ((int)GameManager.Instance.score).ToString();
        goldCount_Text.text = GameManager.Instance.gold.ToString("f0");
        if (GameManager.Instance.isPlaying && GameManager.Instance.life > 0)
        {
            // Distance, score, curves and speed advance only once the player is past z 0.
            if (GameManager.Instance.PlayerCtrl.transform.position.z > 0f)
            {
                GameManager.Instance.distance += GameManager.Instance.speed * Time.deltaTime;
                GameManager.Instance.score += GameManager.Instance.speed * Time.deltaTime;
                if (highestScoreTip && GameManager.Instance.IsHighestScore)
                {
                    highestScoreTip = false;
                    GameManager.Instance.ShowCommonTip("Text_00121");
                }

                if (curvedTime < 0)//曲面变换
                {
                    // The integer Random.Range gives 10 to 19 s. The coroutine is started by name
                    // so OnPlayerDead can stop it by name, and the same value is its duration, so
                    // each shift ends just before the next begins.
                    curvedTime = Random.Range(10, 20);
                    StartCoroutine("TransitionCurve", curvedTime);
                }
                else
                {
                    curvedTime -= Time.deltaTime;
                }

                // While sprinting, speed is left to the sprint and not recomputed.
                if (GameManager.Instance.PlayerCtrl.TimeSprint > 0f)
                {
                    return;
                }  

                speedTemp = starterSpeed;
                // SpeedAddEveryDistance is re-read after each increment, so steps lengthen as
                // speed rises: from 8 the thresholds are 120, 240, 360, 480 (reaching 10), 600
                // (10.5), then 750, 900 and so on in steps of 150.
                for (float d = SpeedAddEveryDistance; d <= GameManager.Instance.distance && speedTemp < speedMax; d += SpeedAddEveryDistance)
                {
                    speedTemp += speedAdd;
                }

                if (speedTemp > speedMax)
                {
                    speedTemp = speedMax;
                }

                // The factor is applied after the cap, and the floor then holds the speed at
                // starterSpeed or more: 10 * 0.6 = 6 is raised to 8.
                speedTemp *= recoveryFactor;

                if (speedTemp < starterSpeed)
                {
                    speedTemp = starterSpeed;
                }

                GameManager.Instance.speed = speedTemp;
            }
        }
    }

    private void OnDestroy()
    {
        GameManager.Instance.onApplicationPause -= ApplicationPause;
        GameManager.Instance.onPlayerDead -= OnPlayerDead;
    }

    protected override void OnStart(Dictionary<string, GameObject> gameObjectDict)
    {
        giveUpBg = gameObjectDict["GiveUpBg"];
        revivalContentBg = gameObjectDict["RevivalContentBg"];
        revivalFreeBtnMask = gameObjectDict["RevivalFreeBtnMask"];
        propsBg = gameObjectDict["PropsBg"];
        propsBtn = gameObjectDict["PropsBtn"];

        goldCount_Text = gameObjectDict["GoldCount_Text"].GetComponent<Text>();
        scoreCount_Text = gameObjectDict["ScoreCount_Text"].GetComponent<Text>();
        revivalTip_Text = gameObjectDict["RevivalTip_Text"].GetComponent<Text>();
        RevivalDiamond_Text = gameObjectDict["RevivalDiamond_Text"].GetComponent<Text>();

        totalDiamondCount_Text = gameObjectDict["TotalDiamondCount_Text"].GetComponent<Text>();
        totalGoldCount_Text = gameObjectDict["TotalGoldCount_Text"].GetComponent<Text>();

        revivalShineMask = gameObjectDict["RevivalShineMask"].GetComponent<Image>();
        revivalTimeBar = gameObjectDict["RevivalTimeBar"].GetComponent<RectTransform>();
    }

    protected override void OnShowTextAndImage(Dictionary<string, GameObject> gameObjectDict)
    {
        Text giveUpTipText = gameObjectDict["GiveUpTipText"].GetComponent<Text>();
        Text giveUpTitle = gameObjectDict["GiveUpTitle"].GetComponent<Text>();
        Text confirmText = gameObjectDict["GiveUpConfirmBtn_Text"].GetComponent<Text>();
        Text giveUpCancel = gameObjectDict["GiveUpCancel_Text"].GetComponent<Text>();
        Text revivalBuyBtn = gameObjectDict["RevivalBuyBtn_Text"].GetComponent<Text>();
        Text revivalFreeBtn = gameObjectDict["RevivalFreeBtn_Text"].GetComponent<Text>();
        Text propsTitle = gameObjectDict["PropsTitle"].GetComponent<Text>();
        Text propsConfirmBtn = gameObjectDict["PropsConfirmBtn_Text"].GetComponent<Text>();
        Text propsBtn = gameObjectDict["PropsBtn_Text"].GetComponent<Text>();

        GameManager.Instance.InitText(giveUpTipText, "Text_00082");
        GameManager.Instance.InitText(giveUpTitle, "Text_00083");
        GameManager.Instance.InitText(confirmText, "Text_00084");
        GameManager.Instance.InitText(giveUpCancel, "Text_00085");
        GameManager.Instance.InitText(revivalBuyBtn, "Text_00017");
        GameManager.Instance.InitText(revivalFreeBtn, "Text_00018");
        GameManager.Instance.InitText(propsTitle, "Text_00146");
        GameManager.Instance.InitText(propsConfirmBtn, "Text_00017");
        GameManager.Instance.InitText(propsBtn, "Text_00146");
    }

    protected override void OnButtonClick(Button btn)
    {
        base.OnButtonClick(btn);
        bool isPlaySound = false;
        switch (btn.name)
        {
            case "GiveUpBtn":
                // After death the give-up button does nothing and returns before the click sound.
                if (GameManager.Instance.life <= 0)
                {
                    return;
                }
                giveUpBg.SetActive(true);
                // Pausing stops the recovery ramp; a later cancel restarts it from 0.6.
                StopCoroutine("ChangeRecoveryFactor");
                Time.timeScale = 0f;
                break;

            case "GiveUpCancelBtn":
                // Time resumes only if the props panel isn't also open, since that panel keeps its
                // own pause.
                if (!propsBg.activeSelf)
                {
                    Time.timeScale = 1f;

                    StartCoroutine("ChangeRecoveryFactor");
                }
                giveUpBg.SetActive(false);

                GameManager.Instance.PlaySound(AudioID.Back);
                isPlaySound = true;
                break;

            case "GiveUpConfirmBtn":
                Time.timeScale = 1f;
                GameManager.Instance.OnParkourOver(true);
                break;

            case "CloseRevivalTip":
                // Stopping the countdown keeps it from calling OnParkourOver a second time.
                StopCoroutine("StartCountDown");
                GameManager.Instance.OnParkourOver(false);
                GameManager.Instance.PlaySound(AudioID.Back);
                isPlaySound = true;
                break;

            case "RevivalBuyBtn":
                int diamond = GetRevivalDiamond();
                if (GameManager.Instance.TotalDiamond >= diamond)
                {
                    GameManager.Instance.TotalDiamond -= diamond;
                    StopCoroutine("StartCountDown");
                    ResumeParkour();
                }
                else
                {
                    // With timeScale 0, Time.deltaTime is zero, so the still-running countdown
                    // freezes until time resumes.
                    Time.timeScale = 0f;
                    revivalContentBg.SetActive(false);
                    GameManager.Instance.ShowCommonTip("Text_00141", false, RechargeConfirm, RechargeCancel);
                }
                break;
            case "RevivalFreeBtn":
                // The countdown is stopped before the ad, and play resumes only if the ad
                // finished; any other result leaves the revival panel waiting.
                StopCoroutine("StartCountDown");

                GameManager.Instance.ShowAd((result) =>
                {
                    revivalFreeBtnMask.SetActive(!GameManager.Instance.IsAdsReady);

                    if (result == UnityEngine.Advertisements.ShowResult.Finished)
                    {
                        ResumeParkour();
                    }
                });
                break;

            case "PropsBtn":
                propsBg.SetActive(true);
                propsBtn.SetActive(false);
                RefreshGold();
                RefreshDiamond();
                RefreshPropToggleInfo();
                Time.timeScale = 0f;
                break;
            case "CloseProps":
                propsBg.SetActive(false);
                Time.timeScale = 1f;
                GameManager.Instance.PlaySound(AudioID.Back);
                isPlaySound = true;
                break;

            // Each selected prop runs its action, then is charged from stock or gold by
            // ClearPropCount.
            case "PropsConfirmBtn":
                for (int i = 0; i < propIndexList.Count; i++)
                {
                    int index = propIndexList[i];
                    propActionList[index]();
                    ClearPropCount(index);
                }
                propsBg.SetActive(false);
                Time.timeScale = 1f;
                break;

            case "InvincibleToggleMask":
            case "GoldToggleMask":
            case "ScoreToggleMask":
            case "SprintToggleMask":
                GameManager.Instance.ShowCommonTip("Text_00033");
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

    protected override void OnToggleClick(Toggle tgl)
    {
        base.OnToggleClick(tgl);
        // The index is the toggle's position in propToggleList.
        int index = propToggleList.IndexOf(tgl);
        int price = GameManager.Instance.GetPropInfo(index).cost;
        int totalCount = GameManager.Instance.GetTotalPropCount(index);
        if (tgl.isOn)
        {
            propIndexList.Add(index);
            // A prop with no stock is charged in gold, so its cost goes into tempGold; an owned
            // prop instead reserves one unit in tempCount. Unticking reverses whichever applies.
            if (totalCount <= 0)
            {
                tempGold += price;
            }
            else
            {
                tempCount[index]++;
            }
        }
        else
        {
            propIndexList.Remove(index);
            if (totalCount <= 0)
            {
                tempGold -= price;
            }
            else
            {
                tempCount[index]--;
            }
        }
        RefreshGold();
        RefreshPropToggleInfo();
    }

    private int GetRevivalDiamond()
    {
        // Otherwise the price doubles per revival from 10: 0 gives 10, 2 gives 40, 5 gives 320,
        // and 6 gives 640, which is capped to 500.
        if (revivalCount > 10)
        {
            return 500;
        }
        int diamond = Mathf.RoundToInt(10 * Mathf.Pow(2, revivalCount));
        if (diamond > 500)
        {
            diamond = 500;
        }
        return diamond;
    }

    private void RefreshGold()
    {
        GameManager.Instance.InitText(totalGoldCount_Text, (GameManager.Instance.TotalGold - tempGold).ToString());
    }

    private void RefreshDiamond()
    {
        GameManager.Instance.InitText(totalDiamondCount_Text, GameManager.Instance.TotalDiamond.ToString());
    }

    private void RefreshPropToggleInfo()
    {
        for (int i = 0; i < propToggleList.Count; i++)
        {
            Text countText = CommonTool.GetComponentContainsName<Text>(propToggleList[i].gameObject, "Count_Text");
            Text priceText = CommonTool.GetComponentContainsName<Text>(propToggleList[i].gameObject, "Price_Text");
            GameObject mask = CommonTool.GetGameObjectContainsName(propToggleList[i].gameObject, "Mask");
            int totalCount = GameManager.Instance.GetTotalPropCount(i);
            if (countText)
            {
                GameManager.Instance.InitText(countText, "Text_00013");
                // The count shown is stock minus units reserved by ticked toggles.
                countText.text = string.Format(countText.text, totalCount - tempCount[i]);
            }
            int cost = GameManager.Instance.GetPropInfo(i).cost;
            priceText.text = cost.ToString();
            Outline priceOutLine = priceText.GetComponent<Outline>();
            // The outline turns red when the cost exceeds the gold left after tempGold.
            priceOutLine.effectColor = cost > GameManager.Instance.TotalGold - tempGold ? Color.red : new Color(62f / 255, 132f / 255, 1);
            // Blocks the toggle only when the prop has no stock, is unaffordable and isn't already
            // ticked, so a ticked prop can still be unticked.
            mask.SetActive(totalCount <= 0 && cost > GameManager.Instance.TotalGold - tempGold && !propToggleList[i].isOn);
        }
    }

    private IEnumerator TransitionCurve(float totalTime)
    {
        Vector4 curOffset = Shader.GetGlobalVector("_QOffset");
        // The target offset is 20 to 39 on x and 10 to 19 on y, each with a random sign.
        float nextX = Random.Range(20, 40) * (Random.value > 0.5f ? 1 : -1);
        float nextY = Random.Range(10, 20) * (Random.value > 0.5f ? 1 : -1);
        Vector4 nextOffset = new Vector4(nextX, nextY, 0f, 0f);

        float transitionTime = 0f;
        // The lerp runs over totalTime minus 0.1 s, e.g. 9.9 s for 10, and stops early once life
        // drops to 0.
        while (transitionTime < totalTime - 0.1f && GameManager.Instance.life > 0)
        {
            transitionTime += Time.deltaTime;
            Shader.SetGlobalVector("_QOffset", Vector4.Lerp(curOffset, nextOffset, transitionTime / (totalTime - 0.1f)));
            yield return null;
        }
    }

    private void ApplicationPause(bool isPause)
    {
        // Backgrounding the app mid-run acts like the give-up button.
        if (isPause && GameManager.Instance.life > 0)
        {
            giveUpBg.SetActive(true);
            StopCoroutine("ChangeRecoveryFactor");
            Time.timeScale = 0f;
        }
    }

    private IEnumerator ChangeRecoveryFactor()
    {
        // Waits one frame, then ramps from 0.6 to 1 over 2 s (0.8 at 1 s), and finally pins it at
        // exactly 1.
        yield return null;
        float time = 0f;
        while (time < 2f)
        {
            time += Time.deltaTime;
            recoveryFactor = Mathf.Lerp(0.6f, 1, time / 2);
            yield return null;
        }
        recoveryFactor = 1;
    }

    private void OnPlayerDead()
    {
        revivalContentBg.SetActive(true);
        StopCoroutine("TransitionCurve");
        GameManager.Instance.InitText(revivalTip_Text, GameManager.Instance.GetLanguage("Text_00136"));
        RevivalDiamond_Text.text = "X" + GetRevivalDiamond();
        // The free revival is masked when no ad is ready or the player has already revived once.
        revivalFreeBtnMask.SetActive(!GameManager.Instance.IsAdsReady || revivalCount > 0);
        StartCoroutine("StartCountDown");

        for (int i = 0; i < skillCountList.Length; i++)
        {
            skillCountList[i].gameObject.SetActive(false);
        }
    }

    private IEnumerator StartCountDown()
    {
        float time = 5;
        while (time > 0)
        {
            time -= Time.deltaTime;
            // Scaled time drives the bar, so it shrinks to zero over 5 s and halves at 2.5 s left;
            // when it runs out, the run ends as not given up.
            revivalTimeBar.offsetMax = new Vector2(initOffsetMax.x * time / 5.0f, initOffsetMax.y);
            yield return null;
        }
        GameManager.Instance.OnParkourOver(false);
    }

    private void ResumeParkour()
    {
        // Raising the count raises the next diamond price and masks the free revival.
        revivalCount++;

        revivalContentBg.SetActive(false);

        StartCoroutine(ShowShineMask());

        StartCoroutine("ChangeRecoveryFactor");
    }

    private IEnumerator ShowShineMask()
    {
        // The player is hidden while a white flash fades in over 0.2 s. Obstacles are cleared,
        // life is restored to 1, and the camera is adjusted under the flash, with a frame yielded
        // between these steps before the player reappears and the flash fades out.
        GameManager.Instance.PlayerCtrl.gameObject.SetActive(false);

        revivalShineMask.gameObject.SetActive(true);
        Color color = new Color(1, 1, 1, 0);
        float time = 0;
        while (time < 0.2f)
        {
            time += Time.deltaTime;
            revivalShineMask.color = Vector4.Lerp(color, Color.white, time * 5);
            yield return null;
        }
        revivalShineMask.color = Color.white;
        GameManager.Instance.ClearObstacle(GameManager.Instance.PlayerCtrl.transform.position.z, 25);
        yield return null;
        GameManager.Instance.life = 1;
        GameManager.Instance.AdjustCamera();
        GameManager.Instance.PlayerCtrl.gameObject.SetActive(true);
        yield return null;
        GameManager.Instance.PlayerCtrl.UpdatePlayerAction();
        StartCoroutine(HideShineMask());
    }

    private IEnumerator HideShineMask()
    {
        Color color = new Color(1, 1, 1, 0);
        float time = 0;
        while (time < 0.5f)
        {
            time += Time.deltaTime;
            // The flash fades out over 0.5 s, reaching zero alpha at time * 2 = 1, and is then
            // disabled.
            revivalShineMask.color = Vector4.Lerp(Color.white, color, time * 2);
            yield return null;
        }
        revivalShineMask.color = color;
        revivalShineMask.gameObject.SetActive(false);
    }

    private void UseInvincibleProp()
    {
        // Invincibility lasts a distance, so its countdown is shown as a distance.
        GameManager.Instance.PlayerCtrl.InvincibleForDistance(invincibleDistance);
        GameManager.Instance.TodayUsePropCount = 1;
        InitCountDown(invincibleDistance, ItemClipID.ClipInvincibleDistance);
    }

    private void UseGoldProp()
    {
        GameManager.Instance.PropGoldCoefficient = 5;
        GameManager.Instance.TodayUsePropCount = 1;
    }

    private void UseScoreProp()
    {
        GameManager.Instance.PropScoreCoefficient = 5;
        GameManager.Instance.TodayUsePropCount = 1;
    }

    private void UseSprintProp()
    {
        GameManager.Instance.PlayerCtrl.Sprint(speedMax, sprintTime);
        GameManager.Instance.TodayUsePropCount = 1;
        InitCountDown(sprintTime, ItemClipID.ClipSprint);
    }

    private void ClearPropCount(int index)
    {
        int totalCount = GameManager.Instance.GetTotalPropCount(index);
        // Charges stock when some is owned and gold otherwise, matching the choice made when the
        // toggle was ticked.
        if (totalCount > 0)
        {
            GameManager.Instance.SetTotalPropCount(index, -1);
        }
        else
        {
            int cost = GameManager.Instance.GetPropInfo(index).cost;

            GameManager.Instance.TotalGold -= cost;
        }
    }

    private void RechargeConfirm()
    {
        // The revival panel is shown again behind the shop; timeScale stays 0 from the buy
        // attempt.
        ShopFrameWrapper.shopType = ShopType.BrickFlute;
        revivalContentBg.SetActive(true);

        GameManager.Instance.AddWrapper(GuiFrameID.ShopFrameWrapper);
    }

    private void RechargeCancel()
    {
        // Resumes time and returns to the revival panel, whose frozen countdown then continues.
        Time.timeScale = 1f;
        revivalContentBg.SetActive(true);
    }

    public void InitCountDown(float total, ItemClipID id)
    {
        // A slot already showing the same clip is restarted first. Otherwise the first unused slot
        // is activated. If neither exists, no countdown is shown.
        for (int i = 0; i < skillCountList.Length; i++)
        {
            if (skillCountList[i].CheckSkillCountInUse(id))
            {
                if (id == ItemClipID.ClipInvincibleDistance)
                {
                    skillCountList[i].InitCountForDistance(total, id);
                }
                else
                {
                    skillCountList[i].InitCountForTime(total, id);
                }

                return;
            }
        }

        for (int i = 0; i < skillCountList.Length; i++)
        {
            if (skillCountList[i].CheckSkillCountUnUse())
            {
                skillCountList[i].gameObject.SetActive(true);
                if (id == ItemClipID.ClipInvincibleDistance)
                {
                    skillCountList[i].InitCountForDistance(total, id);
                }
                else
                {
                    skillCountList[i].InitCountForTime(total, id);
                }

                return;
            }
        }
    }

    private IEnumerator RestartCoroutine()
    {
        // The props button is offered only for the first 3 s of the run.
        propsBtn.SetActive(true);
        yield return new WaitForSeconds(3);
        propsBtn.SetActive(false);
    }
}
