/*
 * Runs the fitting-room screen. On Start it finds or creates the tagged role model and its camera,
 * slides the UI panels in, and subscribes to GameManager's gold, diamond, equip and fitting-room
 * events; OnDestroy removes those handlers. Selecting a toggle loads one equipment type, sorted
 * with unlocked items first, into the Equip_ slot components through SendMessage. equipList tracks
 * the Equip_ children worn by the role. AddUpUnlockEquipPrice totals the worn items that are still
 * locked, and BuyAllEquip charges and buys them. Leaving while locked items are worn opens a
 * confirm dialog whose buttons run actions stored by the button that opened it.
 */
using DG.Tweening;
using HedgehogTeam.EasyTouch;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class FittingRoomFrameWrapper : GuiFrameWrapper
{
    /// <summary>
    /// Price totals of the worn locked items, filled by AddUpUnlockEquipPrice and read by
    /// RefreshUnlockEquipPrice and BuyAllEquip.
    /// </summary>
    private int totalGold;
    private int totalDiamond;

    /// <summary>
    /// These are assigned only when a button opens the buy-all dialog, so the dialog's confirm and
    /// cancel buttons depend on that dialog having been opened first.
    /// </summary>
    private System.Action allEquipTipConfirmAction;
    private System.Action allEquipTipCancelAction;

    private GameObject growUpRole;
    private GameObject fittingRoomEquipTipBg;
    private GameObject fittingRoomTitle;
    private GameObject fittingRoomRoleSwitchBtn;
    private GameObject fittingRoomScrollRect;
    private GameObject fittingRoomLeftToggles;
    private GameObject fittingRoomRightToggles;
    private GameObject fittingRoomBuyAllEquipTipBg;
    private GameObject fittingRoomBuyAllEquipBtn;
    private GameObject FittingRoomRoleSwitchBtn_redpoint;

    private Text goldCount_Text;
    private Text diamondCount_Text;

    /// <summary>
    /// Role prefabs indexed by GameManager.CurRoleID, used by CreateRole and SwitchRoleBtn.
    /// </summary>
    private UnityEngine.Object[] allModelList;

    private RectTransform fittingRoomGrid;
    private ToggleGroup fittingRoomToggleGroup;
    private List<Image> fittingRoomEquipIconList;
    private List<Toggle> fittingRoomToggleList;
    /// <summary>
    /// Equip_ child objects of the current role; their names are split on '_' and the second part
    /// is parsed as the equipment id.
    /// </summary>
    private List<GameObject> equipList;
    private List<GameObject> priceItemList;
    private List<Equip> equipInfoList;
    /// <summary>
    /// Locked items gathered by the last AddUpUnlockEquipPrice call; BuyAllEquip buys exactly
    /// these.
    /// </summary>
    private List<EquipInfo> unlockEquipList;

    /// <summary>
    /// Starts at -1 so the first toggle selection always refreshes; toggle index i maps to
    /// equipment type i + 1.
    /// </summary>
    private int curToggleIndex = -1;
    /// <summary>
    /// Static, so the toggle index turned on at Start carries over to the next time this screen
    /// opens.
    /// </summary>
    public static int equipType = 0;
    private float moveTime = 0.3f;

    private GameObject fittingRoomCamera;

    public RectTransform leftArrow;
    public RectTransform rigthArrow;

    /// <summary>
    /// Resting world position of the role; SwitchRoleBtn spawns new roles 2 units to either side of
    /// it and tweens them here.
    /// </summary>
    private Vector3 posInFittingRoom = new Vector3(0, -400.8f, 3);
    private Vector3 scaleInFittingRoom = new Vector3(1, 1, 1);
    private readonly int aniStatus_Hash = Animator.StringToHash("AniStatus");
    /// <summary>
    /// Set by SwitchRoleBtn and cleared when the new role's move tween completes; while set, the
    /// left and right switch buttons are ignored.
    /// </summary>
    private bool isLock = false;


    /// <summary>
    /// The order of steps matters: the role must exist before equipList is collected from it, and
    /// equipList must be filled before RefreshBuyAllEquip reads it.
    /// </summary>
    private void Start()
    {
        id = GuiFrameID.FittingRoomFrameWrapper;
        InitGui();
        // true slides the panels in from their mirrored off-screen positions (see MoveUI).
        MoveAllUI(true);
        RefreshGold();
        RefreshDiamond();

        allModelList = GameManager.Instance.GetAllRoleModels();
        growUpRole = GameObject.FindGameObjectWithTag("GrowUpRole");

        // A role tagged GrowUpRole left from earlier is reused; otherwise a new one is built from
        // CurRoleID and fully equipped.
        if (growUpRole == null)
        {
            growUpRole = CreateRole();
            GameManager.Instance.EquipAll(growUpRole);
        }

        fittingRoomCamera = GameObject.FindGameObjectWithTag("GrowUpRoleCamera");
        if (fittingRoomCamera == null)
        {
            fittingRoomCamera = GameManager.Instance.InitGrowUpRoleCamera();
            fittingRoomCamera.tag = "GrowUpRoleCamera";
        }
        fittingRoomCamera.transform.Find("GrowUpRoleUIRoot").localPosition = new Vector3(0, 93.6f, 186.4f);

        InitRolePosition();

        GameManager.Instance.onGoldChanged += RefreshGold;
        GameManager.Instance.onDiamondChanged += RefreshDiamond;
        GameManager.Instance.onEquipChanged += RefreshRoleModel;
        GameManager.Instance.onFittingRoomChanged += RefreshUnlockEquipPrice;

        // Slot components live under this frame, while worn equipment is searched on the role
        // object.
        equipInfoList = CommonTool.GetComponentsContainName<Equip>(gameObject, "Equip_");
        equipList = CommonTool.GetGameObjectsContainName(growUpRole, "Equip_");
        fittingRoomToggleList = new List<Toggle>(fittingRoomToggleGroup.GetComponentsInChildren<Toggle>(true));
        fittingRoomEquipIconList = CommonTool.GetComponentsContainName<Image>(fittingRoomToggleGroup.gameObject, "_Img");
        priceItemList = CommonTool.GetGameObjectsContainName(fittingRoomBuyAllEquipTipBg, "PriceItem0");

        Debug.Log("equipList======>" + equipList);

        RefreshEquipIcon();
        RefreshBuyAllEquip();
        // All toggles are cleared first so the stored equipType index becomes the only one on.
        fittingRoomToggleGroup.SetAllTogglesOff();
        fittingRoomToggleList[equipType].isOn = true;

        // Each arrow moves 100 units inward over 1 second and back, looping forever.
        leftArrow.DOLocalMove(leftArrow.localPosition + new Vector3(100f, 0f, 0f), 1f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo); ;
        rigthArrow.DOLocalMove(rigthArrow.localPosition + new Vector3(-100f, 0f, 0f), 1f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo); ;

        FittingRoomRoleSwitchBtn_redpoint.SetActive(GameManager.Instance.EquipRedPoint);

    }

    /// <summary>
    /// Removes the same four handlers Start added, so GameManager events no longer reach this
    /// destroyed frame.
    /// </summary>
    private void OnDestroy()
    {
        GameManager.Instance.onGoldChanged -= RefreshGold;
        GameManager.Instance.onDiamondChanged -= RefreshDiamond;
        GameManager.Instance.onEquipChanged -= RefreshRoleModel;
        GameManager.Instance.onFittingRoomChanged -= RefreshUnlockEquipPrice;
    }

    /// <summary>
    /// Caches the named objects from the GUI dictionary; the indexer throws if any key is absent.
    /// </summary>
    protected override void OnStart(Dictionary<string, GameObject> gameObjectDict)
    {
        fittingRoomEquipTipBg = gameObjectDict["FittingRoomEquipTipBg"];
        fittingRoomTitle = gameObjectDict["FittingRoomTitle"];
        fittingRoomRoleSwitchBtn = gameObjectDict["FittingRoomRoleSwitchBtn"];
        fittingRoomScrollRect = gameObjectDict["FittingRoomScrollRect"];
        fittingRoomLeftToggles = gameObjectDict["FittingRoomLeftToggles"];
        fittingRoomRightToggles = gameObjectDict["FittingRoomRightToggles"];
        fittingRoomBuyAllEquipTipBg = gameObjectDict["FittingRoomBuyAllEquipTipBg"];
        fittingRoomBuyAllEquipBtn = gameObjectDict["FittingRoomBuyAllEquipBtn"];
        FittingRoomRoleSwitchBtn_redpoint = gameObjectDict["FittingRoomRoleSwitchBtn_redpoint"];

        goldCount_Text = gameObjectDict["GoldCount_Text"].GetComponent<Text>();
        diamondCount_Text = gameObjectDict["DiamondCount_Text"].GetComponent<Text>();

        fittingRoomGrid = gameObjectDict["FittingRoomGrid"].GetComponent<RectTransform>();
        fittingRoomToggleGroup = gameObjectDict["FittingRoomToggleGroup"].GetComponent<ToggleGroup>();
    }

    /// <summary>
    /// Applies text keys to the labels through InitText; the local Text here is separate from the
    /// fittingRoomRoleSwitchBtn field.
    /// </summary>
    protected override void OnShowTextAndImage(Dictionary<string, GameObject> gameObjectDict)
    {
        Text fittingRoomRoleSwitchBtn = gameObjectDict["FittingRoomRoleSwitchBtn_Text"].GetComponent<Text>();
        Text fittingRoomEquipSuitTip = gameObjectDict["FittingRoomEquipSuitTip"].GetComponent<Text>();
        Text fittingRoomBuyAllEquipTipTitle = gameObjectDict["FittingRoomBuyAllEquipTipTitle"].GetComponent<Text>();
        Text fittingRoomBuyAllEquipTip = gameObjectDict["FittingRoomBuyAllEquipTip"].GetComponent<Text>();
        Text fittingRoomBuyAllEquipTipConfirmBtnText = gameObjectDict["FittingRoomBuyAllEquipTipConfirmBtn_Text"].GetComponent<Text>();
        Text fittingRoomBuyAllEquipTipCancelBtnText = gameObjectDict["FittingRoomBuyAllEquipTipCancelBtn_Text"].GetComponent<Text>();

        GameManager.Instance.InitText(fittingRoomRoleSwitchBtn, "Text_22218");
        GameManager.Instance.InitText(fittingRoomEquipSuitTip, "Text_00081");
        GameManager.Instance.InitText(fittingRoomBuyAllEquipTipTitle, "Text_00144");
        GameManager.Instance.InitText(fittingRoomBuyAllEquipTip, "Text_00145");
        GameManager.Instance.InitText(fittingRoomBuyAllEquipTipConfirmBtnText, "Text_00017");
        GameManager.Instance.InitText(fittingRoomBuyAllEquipTipCancelBtnText, "Text_00016");
    }

    /// <summary>
    /// Dispatches on the button's name. needPlay records that a back sound was already handled, so
    /// the generic click sound is played at most once per press.
    /// </summary>
    protected override void OnButtonClick(Button btn)
    {
        base.OnButtonClick(btn);

        bool needPlay = false;

        switch (btn.name)
        {
            case "CloseFittingRoom":
                // The buy-all button is active only while some worn item is locked
                // (RefreshBuyAllEquip), so leaving first asks whether to buy those items.
                if (fittingRoomBuyAllEquipBtn.activeSelf)
                {
                    fittingRoomBuyAllEquipTipBg.SetActive(true);
                    AddUpUnlockEquipPrice();

                    allEquipTipConfirmAction = () =>
                    {
                        // Leaves only when the purchase succeeds; on failure BuyAllEquip has
                        // opened the shop and the dialog stays up.
                        bool isBuyAll = BuyAllEquip();
                        if (isBuyAll)
                        {
                            BackToGrowUp();
                        }
                    };

                    allEquipTipCancelAction = () =>
                    {
                        fittingRoomBuyAllEquipTipBg.SetActive(false);
                        BackToGrowUp();
                    };
                    GameManager.Instance.PlaySound(AudioID.Back);
                }
                else
                {
                    BackToGrowUp();
                }

                needPlay = true;
                break;
            case "FittingRoomEquipTipBg":
                fittingRoomEquipTipBg.SetActive(false);
                break;
            case "FittingRoomRoleSwitchBtn":
                // Same dialog flow, but it returns to the GrowUp frame instead of the main frame.
                if (fittingRoomBuyAllEquipBtn.activeSelf)
                {
                    fittingRoomBuyAllEquipTipBg.SetActive(true);
                    AddUpUnlockEquipPrice();

                    allEquipTipConfirmAction = () =>
                    {
                        bool isBuyAll = BuyAllEquip();
                        if (isBuyAll)
                        {
                            GameManager.Instance.SwitchWrapper(GuiFrameID.GrowUpFrameWrapper);
                            GuiController.Instance.CurWrapper.GetComponent<GrowUpFrameWrapper>().InitEquip();
                            MoveAllUI(false);
                            equipList.Clear();
                        }
                    };

                    allEquipTipCancelAction = () =>
                    {
                        // On cancel the role's equipment is removed and then equipped again
                        // through GameManager before the frame switch.
                        GameManager.Instance.RemoveAllEquip(growUpRole);
                        GameManager.Instance.EquipAll(growUpRole);
                        fittingRoomBuyAllEquipTipBg.SetActive(false);
                        GameManager.Instance.SwitchWrapper(GuiFrameID.GrowUpFrameWrapper);
                        GuiController.Instance.CurWrapper.GetComponent<GrowUpFrameWrapper>().InitEquip();
                        MoveAllUI(false);
                        equipList.Clear();
                    };
                }
                else
                {
                    GameManager.Instance.SwitchWrapper(GuiFrameID.GrowUpFrameWrapper);
                    GuiController.Instance.CurWrapper.GetComponent<GrowUpFrameWrapper>().InitEquip();
                    MoveAllUI(false);
                }

                break;
            case "FittingRoomBuyAllEquipBtn":
                fittingRoomBuyAllEquipTipBg.SetActive(true);
                AddUpUnlockEquipPrice();

                // Buying from the dedicated button does not leave the screen, and cancelling only
                // hides the dialog.
                allEquipTipConfirmAction = () =>
                {
                    BuyAllEquip();
                };

                allEquipTipCancelAction = () =>
                {
                    fittingRoomBuyAllEquipTipBg.SetActive(false);
                };
                break;
            case "FittingRoomBuyAllEquipTipConfirmBtn":
                // The current equip id is reset before either stored action runs.
                GameManager.Instance.SetCurEquipID(-1);
                allEquipTipConfirmAction.Invoke();
                break;
            case "FittingRoomBuyAllEquipTipCancelBtn":
                GameManager.Instance.SetCurEquipID(-1);
                allEquipTipCancelAction.Invoke();
                GameManager.Instance.PlaySound(AudioID.Back);
                needPlay = true;
                break;
            case "DiamondDetailBg":
                ShopFrameWrapper.shopType = ShopType.Diamond;
                GameManager.Instance.AddWrapper(GuiFrameID.ShopFrameWrapper);
                break;
            case "GoldDetailBg":
                ShopFrameWrapper.shopType = ShopType.Gold;
                GameManager.Instance.AddWrapper(GuiFrameID.ShopFrameWrapper);
                break;
            case ("FittingRoomRoleRightSwitchBtn"):
                // Right passes false, which moves to the next role index; left moves to the
                // previous one.
                if (!isLock)
                {
                    growUpRole = SwitchRoleBtn(false);
                }
                break;
            case ("FittingRoomRoleLeftSwitchBtn"):
                if (!isLock)
                {
                    growUpRole = SwitchRoleBtn(true);
                }
                break;
            default:
                // Unknown button names are logged and still get the click sound.
                MyDebug.LogYellow($"Can not find Button: {btn.name}");
                break;
        }

        if (!needPlay)
        {
            GameManager.Instance.PlaySound(AudioID.ClickButton);
        }
    }

    protected override void OnToggleClick(Toggle tgl)
    {
        base.OnToggleClick(tgl);

        // Turning a toggle off also raises this event, so only the newly selected toggle is
        // handled.
        if (!tgl.isOn) return;

        int index = fittingRoomToggleList.IndexOf(tgl);
        // Re-selecting the current toggle does nothing. For example, the first toggle gives index
        // 0 and loads type 1.
        if (curToggleIndex == index)
        {
            return;
        }
        curToggleIndex = index;

        RefreshEquipInfo(index + 1);
    }

    private void InitRolePosition()
    {
        growUpRole.transform.position = posInFittingRoom;
    }

    private void RefreshGold()
    {
        GameManager.Instance.InitText(goldCount_Text, GameManager.Instance.TotalGold.ToString());
    }

    private void RefreshDiamond()
    {
        GameManager.Instance.InitText(diamondCount_Text, GameManager.Instance.TotalDiamond.ToString());
    }

    /// <summary>
    /// Icon i takes the icon of element i of GetEquipInfo(), so that list needs at least as many
    /// entries as there are icons.
    /// </summary>
    private void RefreshEquipIcon()
    {
        List<EquipInfo> infoList = GameManager.Instance.GetEquipInfo();

        for (int i = 0; i < fittingRoomEquipIconList.Count; i++)
        {
            GameManager.Instance.InitImage(fittingRoomEquipIconList[i], infoList[i].icon);
        }
    }

    /// <summary>
    /// Loads type `type`, sorts it, and sends each item and the detail window to the matching slot.
    /// Slots past infoList.Count keep their previous content.
    /// </summary>
    private void RefreshEquipInfo(int type, bool onlyMessage = false)
    {
        List<EquipInfo> infoList = GameManager.Instance.GetEquipInfoByType(type);
        infoList.Sort(SortEquipInfo);

        for (int i = 0; i < infoList.Count; i++)
        {
            equipInfoList[i].SendMessage("InitPrefabItem", infoList[i]);
            equipInfoList[i].SendMessage("InitDetailWin", fittingRoomEquipTipBg);
        }

        // onlyMessage refreshes the slot data without resizing the grid; the callers that pass it
        // reload the already selected type.
        if (onlyMessage) return;

        fittingRoomGrid.offsetMin = Vector2.zero;
        // Each item takes 270 units of width, minus 20 in total; for example, 5 items give 1330.
        fittingRoomGrid.offsetMax = new Vector2(270 * infoList.Count - 20, 0);
    }

    /// <summary>
    /// Rescans the role, takes out the worn item in the same category as CurEquipID and puts on the
    /// one EquipSingle returns.
    /// </summary>
    private void RefreshEquipModel()
    {
        equipList = CommonTool.GetGameObjectsContainName(growUpRole, "Equip_");
        GameObject curEquip = equipList.Find(FindEquip);
        equipList.Remove(curEquip);
        // Destroy runs at the end of the frame, so the object is deactivated first to hide it at
        // once.
        curEquip.SetActive(false);
        Destroy(curEquip);
        GameObject newEquip = GameManager.Instance.EquipSingle(growUpRole);
        if (newEquip)
        {
            equipList.Add(newEquip);
        }
    }

    /// <summary>
    /// Matches by category, which is the id divided by 100. For example, CurEquipID 305 and an
    /// object named Equip_312 give 3 and 3, so they match. int.Parse throws if the part after the
    /// first '_' is not a number.
    /// </summary>
    private bool FindEquip(GameObject obj)
    {
        string[] strArr = obj.name.Split(new char[] { '_' });
        int equipID = int.Parse(strArr[1]);
        return GameManager.Instance.CurEquipID / 100 == equipID / 100;
    }

    /// <summary>
    /// Puts unlocked items before locked ones and orders each group by ascending equipID. For
    /// example, locked 101, unlocked 105 and unlocked 102 sort to 102, 105, 101.
    /// </summary>
    private int SortEquipInfo(EquipInfo left, EquipInfo right)
    {
        if (left.unlock && right.unlock)
        {
            if (left.equipID < right.equipID)
            {
                return -1;
            }
            else if (left.equipID > right.equipID)
            {
                return +1;
            }
            else
            {
                return 0;
            }
        }
        else if (left.unlock && !right.unlock)
        {
            return -1;
        }
        else if (!left.unlock && right.unlock)
        {
            return 1;
        }
        else
        {
            if (left.equipID < right.equipID)
            {
                return -1;
            }
            else if (left.equipID > right.equipID)
            {
                return +1;
            }
            else
            {
                return 0;
            }
        }
    }

    private void RefreshBuyAllEquip()
    {
        // Shows the button as soon as one worn item is locked. Ids with no EquipInfo are skipped,
        // and an empty list hides the button.
        for (int i = 0; i < equipList.Count; i++)
        {
            string[] strArr = equipList[i].name.Split(new char[] { '_' });
            int id = int.Parse(strArr[1]);
            EquipInfo info = GameManager.Instance.GetEquipInfo(id);
            if (info == null) continue;
            if (!info.unlock)
            {
                fittingRoomBuyAllEquipBtn.SetActive(true);
                return;
            }
        }
        fittingRoomBuyAllEquipBtn.SetActive(false);
    }

    /// <summary>
    /// Resets and rebuilds the totals and unlockEquipList from the worn items, then updates the
    /// dialog's price display.
    /// </summary>
    private void AddUpUnlockEquipPrice()
    {
        totalGold = 0;
        totalDiamond = 0;
        unlockEquipList = new List<EquipInfo>();

        Debug.Log(" AddUpUnlockEquipPrice equipList====>" + equipList);
        for (int i = 0; i < equipList.Count; i++)
        {
            Debug.Log(equipList[i]);
            string[] strArr = equipList[i].name.Split(new char[] { '_' });
            int id = int.Parse(strArr[1]);
            EquipInfo info = GameManager.Instance.GetEquipInfo(id);

            if (info == null) continue;

            if (!info.unlock)
            {
                // priceType 0 adds to gold and any other value adds to diamonds. For example,
                // locked items gold 100, diamond 20 and gold 50 give totalGold 150 and
                // totalDiamond 20.
                if (info.priceType == 0)
                {
                    totalGold += info.price;
                }
                else
                {
                    totalDiamond += info.price;
                }
                unlockEquipList.Add(info);
            }
        }
        RefreshUnlockEquipPrice();
    }

    /// <summary>
    /// Also runs on onFittingRoomChanged, using the totals from the last AddUpUnlockEquipPrice.
    /// Element 0 of priceItemList shows gold and element 1 shows diamonds, so two entries are
    /// required.
    /// </summary>
    private void RefreshUnlockEquipPrice()
    {
        priceItemList[0].SetActive(totalGold > 0);
        priceItemList[1].SetActive(totalDiamond > 0);
        if (totalGold > 0)
        {
            Text goldText = priceItemList[0].GetComponentInChildren<Text>(true);
            if (goldText)
            {
                goldText.text = "x" + totalGold;
                // One text and shadow colour pair is used when the total exceeds the player's
                // balance, and another when it is affordable.
                goldText.color = totalGold > GameManager.Instance.TotalGold ? new Color(255 / 255f, 114 / 255f, 114 / 255f) : new Color(91 / 255f, 205 / 255f, 253 / 255f);
                Shadow shadow = goldText.GetComponent<Shadow>();
                shadow.effectColor = totalGold > GameManager.Instance.TotalGold ? new Color(174 / 255f, 12 / 255f, 12 / 255f) : new Color(12 / 255f, 130 / 255f, 174 / 255f);
            }
        }
        if (totalDiamond > 0)
        {
            Text diamondText = priceItemList[1].GetComponentInChildren<Text>(true);
            if (diamondText)
            {
                diamondText.text = "x" + totalDiamond;
                diamondText.color = totalDiamond > GameManager.Instance.TotalDiamond ? new Color(255 / 255f, 114 / 255f, 114 / 255f) : new Color(91 / 255f, 205 / 255f, 253 / 255f);
                Shadow shadow = diamondText.GetComponent<Shadow>();
                shadow.effectColor = totalDiamond > GameManager.Instance.TotalDiamond ? new Color(174 / 255f, 12 / 255f, 12 / 255f) : new Color(12 / 255f, 130 / 255f, 174 / 255f);
            }
        }
    }


    /// <summary>
    /// Uses the totals from the last AddUpUnlockEquipPrice; each button that opens the dialog
    /// recomputes them first.
    /// </summary>
    private bool BuyAllEquip()
    {
        if (totalGold > GameManager.Instance.TotalGold || totalDiamond > GameManager.Instance.TotalDiamond)
        {
            // When both currencies are short, the diamond shop is chosen. Nothing is deducted on
            // this path.
            if (totalDiamond > GameManager.Instance.TotalDiamond)
            {
                ShopFrameWrapper.shopType = ShopType.Diamond;
            }
            else
            {
                ShopFrameWrapper.shopType = ShopType.Gold;
            }
            GameManager.Instance.AddWrapper(GuiFrameID.ShopFrameWrapper);
            return false;
        }

        // Both currencies are deducted before the individual BuyEquip calls, then icons and the
        // current type's slots are refreshed and the record saved.
        GameManager.Instance.TotalGold -= totalGold;
        GameManager.Instance.TotalDiamond -= totalDiamond;

        for (int i = 0; i < unlockEquipList.Count; i++)
        {
            GameManager.Instance.BuyEquip(unlockEquipList[i]);
        }

        fittingRoomBuyAllEquipTipBg.SetActive(false);
        fittingRoomBuyAllEquipBtn.SetActive(false);

        RefreshEquipIcon();
        RefreshEquipInfo(curToggleIndex + 1, true);

        GameManager.Instance.SaveRecord(null);
        return true;
    }

    /// <summary>
    /// Runs on onEquipChanged. RefreshBuyAllEquip comes last so it sees the equipList that
    /// RefreshEquipModel just rebuilt.
    /// </summary>
    private void RefreshRoleModel()
    {
        RefreshEquipIcon();
        RefreshEquipInfo(curToggleIndex + 1, true);
        RefreshEquipModel();
        RefreshBuyAllEquip();
    }

    /// <summary>
    /// The toggle columns and the buy-all button slide horizontally; the title, switch button and
    /// scroll rect slide vertically. The buy-all button moves only while it is active.
    /// </summary>
    private void MoveAllUI(bool isFromGrowUp)
    {
        StartCoroutine(MoveUI(fittingRoomTitle, false, isFromGrowUp));
        StartCoroutine(MoveUI(fittingRoomRoleSwitchBtn, false, isFromGrowUp));
        StartCoroutine(MoveUI(fittingRoomScrollRect, false, isFromGrowUp));
        StartCoroutine(MoveUI(fittingRoomLeftToggles, true, isFromGrowUp));
        StartCoroutine(MoveUI(fittingRoomRightToggles, true, isFromGrowUp));
        if (fittingRoomBuyAllEquipBtn.activeSelf)
        {
            StartCoroutine(MoveUI(fittingRoomBuyAllEquipBtn, true, isFromGrowUp));
        }
    }

    private void SwitchWrapper()
    {
        // Stopping all coroutines also ends any MoveUI slides still running.
        StopAllCoroutines();
        GameManager.Instance.SwitchWrapper(GuiFrameID.Null);
        MyDebug.LogYellow("SwitchWrapper is OK!");
    }

    /// <summary>
    /// The object is activated even when it slides out, and nothing deactivates it afterwards.
    /// </summary>
    private IEnumerator MoveUI(GameObject obj, bool isHorizontal, bool isFromGrowUp)
    {
        obj.SetActive(true);
        RectTransform rect = obj.GetComponent<RectTransform>();
        if (rect)
        {
            Vector2 start = rect.anchoredPosition;
            // The target mirrors the start across the anchor on one axis. For example, a vertical
            // start of (0, 300) gives a target of (0, -300).
            Vector2 target = isHorizontal ? new Vector2(-start.x, start.y) : new Vector2(start.x, -start.y);

            // Coming from GrowUp swaps the ends, so the panel jumps to the mirrored spot and moves
            // back into its layout position.
            if (isFromGrowUp)
            {
                Vector2 temp = start;
                start = target;
                target = temp;

                rect.anchoredPosition = start;
            }

            float time = 0;
            while (time < moveTime)
            {
                time += Time.deltaTime;
                // rect is checked every frame because the object can be destroyed while the
                // coroutine is paused.
                if (rect)
                {
                    rect.anchoredPosition = Vector3.Lerp(start, target, time / moveTime);
                }
                yield return null;
            }

            // The last time / moveTime can be above 1, so the final position is set exactly.
            if (rect)
            {
                rect.anchoredPosition = target;
            }

            MyDebug.LogYellow("FittingRoom MoveUI is OK:" + obj.name + ",Rect:" + (rect != null ? "Not Null" : "Null"));
        }
    }

    /// <summary>
    /// Destroys the fitting-room role and camera, restores the main camera and player, resumes role
    /// movement if the target frame is the playground, then shows the main frame.
    /// </summary>
    private void BackToGrowUp()
    {
        OnDestroyObj();
        GameManager.Instance.MainCamera.enabled = true;
        GameManager.Instance.SwitchRole();
        GameManager.Instance.PlayerCtrl.ChangePlayerStatus(AniStatus.Idle, false);

        GuiFrameID frameID = GameManager.Instance.GetTargetGuiFrameID();
        if (frameID == GuiFrameID.PlaygroundFrameWrapper)
        {
            GameManager.Instance.PlaygroundCtrl.StartMovingRole();
        }

        GameManager.Instance.StartCoroutine(GameManager.Instance.ShowPlayerCoroutine());
        GameManager.Instance.SwitchWrapper(GuiFrameID.MainFrameWrapper);
        GameManager.Instance.PlaySound(AudioID.Back);
    }

    /// <summary>
    /// Activates the main panels at once, without the MoveUI slide.
    /// </summary>
    private void ShowAllUI()
    {
        fittingRoomTitle.SetActive(true);
        fittingRoomRoleSwitchBtn.SetActive(true);
        fittingRoomScrollRect.SetActive(true);
        fittingRoomLeftToggles.SetActive(true);
        fittingRoomRightToggles.SetActive(true);
    }

    /// <summary>
    /// Instantiates the CurRoleID prefab at the origin turned 180° about y; the tag lets Start find
    /// it again. The prefab needs a QuickSwipe component, and InitRolePosition later moves it into
    /// place.
    /// </summary>
    private GameObject CreateRole()
    {
        int index = GameManager.Instance.CurRoleID;
        GameObject obj = Instantiate(allModelList[index], Vector3.zero, Quaternion.Euler(new Vector3(0, 180, 0))) as GameObject;
        obj.transform.localScale = scaleInFittingRoom;
        obj.tag = "GrowUpRole";
        QuickSwipe quickSwipe = obj.GetComponent<QuickSwipe>();
        quickSwipe.enabled = true;
        Animator animator = obj.GetComponent<Animator>();
        if (animator)
        {
            animator.SetInteger(aniStatus_Hash, (int)AniStatus.Exact);
        }

        return obj;
    }

    private GameObject SwitchRoleBtn(bool isleft)
    {
        fittingRoomBuyAllEquipBtn.SetActive(false);
        equipList.Clear();
        GameObject temp = growUpRole;
        // Adding Length - 1 and taking the modulo steps back by one with wraparound. For example,
        // with 4 models, left from 0 gives 3 and right from 3 gives 0.
        GameManager.Instance.CurRoleID += isleft ? allModelList.Length - 1 : 1;
        GameManager.Instance.CurRoleID %= allModelList.Length;

        // The new role appears 2 units to the side it comes from and tweens into place over 0.4 s.
        GameObject role = Instantiate(allModelList[GameManager.Instance.CurRoleID], new Vector3(isleft ? -2 : 2, -401, 3), Quaternion.Euler(new Vector3(0, 180, 0))) as GameObject;
        role.transform.localScale = scaleInFittingRoom;

        var tweenMove = role.transform.DOMove(posInFittingRoom, 0.4f).SetEase(Ease.InCubic);
        // Once the new role arrives, it plays a jump animation, the old role is destroyed and
        // switching is unlocked.
        tweenMove.OnComplete(() =>
        {
            PlayerController playerController = role.GetComponent<PlayerController>();
            playerController.PlayAnimation(isleft ? PlayerController.player_leftjump : PlayerController.player_rightjump);
            Destroy(temp);
            isLock = false;
        });

        // The old role starts leaving toward the opposite side after 0.35 s, just before the new
        // one arrives.
        temp.transform.DOMove(posInFittingRoom + new Vector3(isleft ? 2 : -2, 0f, 0f), 0.2f).SetDelay(0.35f);

        QuickSwipe quickSwipe = role.GetComponent<QuickSwipe>();
        quickSwipe.enabled = true;
        role.tag = "GrowUpRole";

        // equipList is rebuilt from the new role, but the buy-all button stays hidden here until
        // RefreshBuyAllEquip runs again.
        GameManager.Instance.EquipAll(role);
        equipList = CommonTool.GetGameObjectsContainName(role, "Equip_");
        GameManager.Instance.SetCurEquipID(-1);
        isLock = true;
        return role;
    }

    /// <summary>
    /// Destroys the role and camera so the next Start creates them again.
    /// </summary>
    private void OnDestroyObj()
    {
        Debug.Log("销毁" + growUpRole);
        UnityEngine.Object.Destroy(growUpRole);
        UnityEngine.Object.Destroy(fittingRoomCamera);
    }
}
