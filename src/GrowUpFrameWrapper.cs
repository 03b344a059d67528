/*
 * Runs the growth screen, which has a role tab (toggle index 0) and a pet tab (toggle index 1).
 * Start subscribes to GameManager events and resolves references, then calls Init with the static
 * toggleIdx. Init sets up the two cameras and tab panels, and PrepareModels builds either the
 * single role model or a five-slot pet carousel. Button clicks all pass through OnButtonClick:
 * shop and back buttons tear down cameras and models, lottery and unlock buttons call into
 * GameManager, and equipment buttons run MovingALL to slide the UI and role before switching to
 * the fitting room. The static curIndex, toggleIdx and isFromFittingRoom keep their values across
 * instances of this frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using HedgehogTeam.EasyTouch;
using UnityEngine.Advertisements;

public class GrowUpFrameWrapper : GuiFrameWrapper
{
    private Text growUpName;
    private Text growUpPetLotteryResult_Text;
    private Text goldCount_Text;
    private Text diamondCount_Text;
    private Text emptyText;
    private Text growUpBoxDesc;

    private GameObject growUpPetFreeLotteryBtn;

    private GameObject growUpPetLotteryResult;
    private Button growUpPetUnlockBtn;
    private Button growUpPetSelectBtn;

    private GameObject growUpPetItemsMask;

    private GameObject growUpPetCamera;
    private GameObject growUpRoleCamera;

    private GameObject growUpEquipTipBg;

    private UnityEngine.Object[] allModelList;
    private Text growUpPetInfoText;
    private Image growUpPetInfoIcon;

    private GameObject growUpEquipContentBg;
    private GameObject growUpPetContentBg;
    private GameObject growUpPetBg;
    private GameObject growUpRole;
    private GameObject growUpTitle;
    private GameObject growUpRoleSwitchBtn;

    private GameObject growUpEquipScrollRect;

    private List<GameObject> growUpModelList;

    private InfiniteList growUpPetGrid;
    private DragRotationPet dragRotationPet;

    private GameObject emptyObj;

    private List<GameObject> growUpEquipBtnList;

    /// <summary>
    /// The animator parameter name is hashed once, so RefreshModel's SetInteger call skips the
    /// string lookup.
    /// </summary>
    private readonly int aniStatus_Hash = Animator.StringToHash("AniStatus");

    /// <summary>
    /// Static, so its value outlives this frame; every exit path in OnButtonClick resets it to
    /// false. MovingALL and its coroutines take a parameter of the same name that hides this field.
    /// </summary>
    public static bool isFromFittingRoom = false;

    private GameObject redPoint = null;
    /// <summary>
    /// Index of the role or pet shown in the centre; -1 until PrepareModels reads CurRoleID or
    /// CurPetID, and the carousel moves keep it inside 0..allModelList.Length-1.
    /// </summary>
    public static int curIndex = -1;

    /// <summary>
    /// Diamond price of one paid pet draw; it is written into both paid-draw button labels and
    /// checked against TotalDiamond before a draw.
    /// </summary>
    private int petPayLotteryDiamond = 60;
    /// <summary>
    /// Progress of the carousel tween, from 0 to 1. Any value above 0 means a slide is running, and
    /// MoveLeft and MoveRight ignore clicks until GrowUpRoleMove resets it to 0.
    /// </summary>
    private float moveTimeInPet = 0;

    //角色Camera的移动的效果
    private float moveTimeOfRole = 0.5f;
    //UI和Camera的移动的效果
    private float moveTimeOfCamera = 0.4f;
    //FittingRoom模式下，角色的Position
    private Vector3 posInFittingRoom = new Vector3(0, -400, 2.5f);
    //FittingRoom模式下，角色的scale
    private Vector3 scaleInFittingRoom = new Vector3(0.7f, 0.7f, 0.7f);
    //左左边的Position
    private Vector3 leftLeftPos = new Vector3(-2.2f, -200.3f, 5f);
    //左边的Position
    private Vector3 leftPos = new Vector3(-1.1f, -200.3f, 5f);
    //中间的Position
    private Vector3 middlePos = new Vector3(0f, -200.8f, 5f);
    //右边的Position
    private Vector3 rightPos = new Vector3(1.1f, -200.3f, 5f);
    //右右边的Position
    private Vector3 rightRightPos = new Vector3(2.2f, -200.3f, 5f);
    //小的scale
    private Vector3 smallScale = new Vector3(0.5f, 0.5f, 0.5f);
    //大的scale
    private Vector3 bigScale = new Vector3(1f, 1f, 1f);
    //默认是Equip
    private static int toggleIdx = 0;

    /// <summary>
    /// The fields read further down, such as growUpTitle in ShowAllUI and the panels in Init, are
    /// assigned in OnStart, so they must be set before those calls run. The tab opened is whatever
    /// InitPet or InitEquip last stored in the static toggleIdx.
    /// </summary>
    private void Start()
    {
        this.id = GuiFrameID.GrowUpFrameWrapper;
        InitGui();

        
        RefreshGold();
        RefreshDiamond();

        GameManager.Instance.onGrowUpInfoChanged += OnGrowUpInfoChanged;
        GameManager.Instance.onGoldChanged += RefreshGold;
        GameManager.Instance.onDiamondChanged += RefreshDiamond;
        GameManager.Instance.onPlayerClicked += OnPlayerClicked;

        growUpPetInfoText = CommonTool.GetComponentContainsName<Text>(this.gameObject, "GrowUpPetInfoTextCenter");
        growUpPetInfoIcon = CommonTool.GetComponentContainsName<Image>(this.gameObject, "GrowUpPetInfoIconCenter");
        growUpEquipBtnList = CommonTool.GetGameObjectsContainName(this.gameObject, "GrowUpEquipBtn");

        ShowAllUI();

        Init(GrowUpFrameWrapper.toggleIdx);
        RefreshRoleRedPoint();
        RefreshPetRedPoint();
    }

    /// <summary>
    /// Unsubscribes the same four handlers that Start added, so GameManager events no longer call
    /// into this destroyed frame.
    /// </summary>
    void OnDestroy()
    {
        GameManager.Instance.onGoldChanged -= RefreshGold;
        GameManager.Instance.onDiamondChanged -= RefreshDiamond;
        GameManager.Instance.onGrowUpInfoChanged -= OnGrowUpInfoChanged;
        GameManager.Instance.onPlayerClicked -= OnPlayerClicked;
    }

    /// <summary>
    /// Looks up each UI object by its exact name in the dictionary; a name missing from the prefab
    /// throws KeyNotFoundException, and GetComponent yields null when the object lacks that
    /// component.
    /// </summary>
    protected override void OnStart(Dictionary<string, GameObject> gameObjectDict)
    {
        growUpPetFreeLotteryBtn = gameObjectDict["GrowUpPetFreeLotteryBtn"];
        growUpPetLotteryResult = gameObjectDict["GrowUpPetLotteryResult"];
        growUpEquipTipBg = gameObjectDict["GrowUpEquipTipBg"];
        growUpEquipContentBg = gameObjectDict["GrowUpEquipContentBg"];
        growUpPetContentBg = gameObjectDict["GrowUpPetContentBg"];
        growUpTitle = gameObjectDict["GrowUpTitle"];
        growUpRoleSwitchBtn = gameObjectDict["GrowUpRoleSwitchBtn"];
        growUpEquipScrollRect = gameObjectDict["GrowUpEquipScrollRect"];

        growUpName = gameObjectDict["GrowUpName"].GetComponent<Text>();
        growUpPetLotteryResult_Text = gameObjectDict["GrowUpPetLotteryResult_Text"].GetComponent<Text>();
        goldCount_Text = gameObjectDict["GoldCount_Text"].GetComponent<Text>();
        diamondCount_Text = gameObjectDict["DiamondCount_Text"].GetComponent<Text>();
        growUpPetUnlockBtn = gameObjectDict["GrowUpPetUnlockBtn"].GetComponent<Button>();
        growUpPetSelectBtn = gameObjectDict["GrowUpPetSelectBtn"].GetComponent<Button>();

        growUpPetGrid = gameObjectDict["GrowUpPetGrid"].GetComponent<InfiniteList>();
        dragRotationPet = gameObjectDict["GrowUpPetImg"].GetComponent<DragRotationPet>();
        growUpPetBg = gameObjectDict["GrowUpPetBg"];
        emptyObj = gameObjectDict["EmptyImage"];
        growUpBoxDesc = gameObjectDict["GrowUpBoxDesc"].GetComponent<Text>();

        redPoint = gameObjectDict["RedPoint"];
        roleRedPoint = gameObjectDict["RoleRedPoint"];
        petRedPoint = gameObjectDict["PetRedPoint"];
    }

    /// <summary>
    /// Red-dot badges on the role and pet tabs, toggled from GameManager's EquipRedPoint and
    /// PetRedPoint flags.
    /// </summary>
    private GameObject roleRedPoint;
    private GameObject petRedPoint;

    /// <summary>
    /// Fills static labels from language keys. The two price labels show petPayLotteryDiamond as a
    /// number, so changing the price updates both.
    /// </summary>
    protected override void OnShowTextAndImage(Dictionary<string, GameObject> gameObjectDict)
    {
        Text growUp_Role = gameObjectDict["GrowUpToggle_Role_Text"].GetComponent<Text>();
        Text growUp_Pet = gameObjectDict["GrowUpToggle_Pet_Text"].GetComponent<Text>();
        Text growUpRoleSwitchBtn_Text = gameObjectDict["GrowUpRoleSwitchBtn_Text"].GetComponent<Text>();
        Text growUpEquipSuitTip = gameObjectDict["GrowUpEquipSuitTip"].GetComponent<Text>();
        Text rebuyBtn_Text = gameObjectDict["RebuyBtn_Tip"].GetComponent<Text>();

        GameManager.Instance.InitText(growUp_Role, "Text_00078");
        GameManager.Instance.InitText(growUp_Pet, "Text_00079");
        GameManager.Instance.InitText(growUpRoleSwitchBtn_Text, "Text_22216");
        GameManager.Instance.InitText(growUpEquipSuitTip, "Text_00081");
        GameManager.Instance.InitText(rebuyBtn_Text, "Text_00152");


        Text rebuyBtn_Text_Btn = gameObjectDict["RebuyBtn_Text"].GetComponent<Text>();
        rebuyBtn_Text_Btn.text = petPayLotteryDiamond.ToString();

        Text growUpPetPayLotteryBtn_Text = gameObjectDict["GrowUpPetPayLotteryBtn_Text"].GetComponent<Text>();
        growUpPetPayLotteryBtn_Text.text = petPayLotteryDiamond.ToString();

        Text growUpPetFreeLotteryText = gameObjectDict["GrowUpPetFreeLotteryText"].GetComponent<Text>();
        growUpPetFreeLotteryText.text = GameManager.Instance.GetLanguage("Text_00166");

        emptyText = gameObjectDict["EmptyText"].GetComponent<Text>();
        emptyText.text = GameManager.Instance.GetLanguage("Text_20400");
        growUpBoxDesc.text = GameManager.Instance.GetLanguage("Text_22212");
    }

    /// <summary>
    /// Dispatches on the button's GameObject name. The click sound plays after the switch unless
    /// the back button has already played the Back sound, or the free-draw branch returned early.
    /// </summary>
    protected override void OnButtonClick(Button btn)
    {
        base.OnButtonClick(btn);
        bool isNeedPlaySound = false;
        switch (btn.name)
        {
            //跳转到钻石商店
            case "DiamondDetailBg":
                // Both shop branches destroy the cameras, the role model and the pet models before
                // switching frames, because those objects live outside this frame's hierarchy.
                Destroy(growUpRoleCamera);
                Destroy(growUpPetCamera);
                Destroy(growUpRole);
                ClearModels();

                isFromFittingRoom = false;
                ShopFrameWrapper.shopType = ShopType.Diamond;

                GameManager.Instance.SwitchWrapper(GuiFrameID.ShopFrameWrapper);
                break;
            //跳转到金币商店
            case "GoldDetailBg":
                Destroy(growUpRoleCamera);
                Destroy(growUpPetCamera);
                Destroy(growUpRole);
                ClearModels();

                isFromFittingRoom = false;
                ShopFrameWrapper.shopType = ShopType.Gold;

                GameManager.Instance.SwitchWrapper(GuiFrameID.ShopFrameWrapper);
                break;
            //角色界面的返回按钮
            case "CloseGrowUp":
                Destroy(growUpRoleCamera);
                Destroy(growUpPetCamera);
                Destroy(growUpRole);
				
                isFromFittingRoom = false;

                ClearModels();

                GameManager.Instance.MainCamera.enabled = true;
                GameManager.Instance.SwitchRole();
                GameManager.Instance.PlayerCtrl.ChangePlayerStatus(AniStatus.Idle, false);

                // When the frame being returned to is the playground, the role is restarted
                // walking there before the player is shown again and the main frame opens.
                GuiFrameID tmpFrameID = GameManager.Instance.GetTargetGuiFrameID();
                if (tmpFrameID == GuiFrameID.PlaygroundFrameWrapper)
                {
                    GameManager.Instance.PlaygroundCtrl.StartMovingRole();
                }

                GameManager.Instance.StartCoroutine(GameManager.Instance.ShowPlayerCoroutine());

                GameManager.Instance.SwitchWrapper(GuiFrameID.MainFrameWrapper);
                GameManager.Instance.PlaySound(AudioID.Back);
                isNeedPlaySound = true;
                break;
            case "GrowUpPetLeftBtn":
                MoveLeft();
                break;
            case "GrowUpPetRightBtn":
                MoveRight();
                break;
            case "GrowUpRoleSwitchBtn":
                // Type -1 makes ChangeRoleCamera leave FittingRoomFrameWrapper.equipType
                // unchanged. DestroyData runs as the finish callback once the title has finished
                // sliding.
                MovingALL(-1, false, () =>
                {
                    DestroyData();
                });
                break;
            case "GrowUpPetSelectBtn":
                // Records the centred pet as the active pet and greys the button, matching the
                // rule in RefreshInfo that the already-active pet cannot be selected again.
                GameManager.Instance.CurPetID = curIndex;
                growUpPetSelectBtn.interactable = false;
                break;
            case "RebuyBtn":
            case "GrowUpPetPayLotteryBtn":
                
                // The diamond balance is checked before GetPetPayLotteryReward is called with the
                // price. The result panel opens even when the reward comes back null, in which
                // case its contents are not refreshed.
                if (GameManager.Instance.TotalDiamond >= petPayLotteryDiamond)
                {
                    growUpPetLotteryResult.SetActive(true);
                    Reward rewardDiamond = GameManager.Instance.GetPetPayLotteryReward(petPayLotteryDiamond);
                    if(rewardDiamond != null)
                    {
                        ShowPetLotteryResult(rewardDiamond);
                    }
                }
                else
                {
                    string commonTipStr = GameManager.Instance.GetLanguage("Text_00034");
                    GameManager.Instance.ShowCommonTip(commonTipStr);
                }
                break;
            case "GrowUpPetFreeLotteryBtn":
                
                if (!GameManager.Instance.IsAdsReady)
                {
                    GameManager.Instance.ShowCommonTip("Text_00061");
                    return;
                }
                // The reward is granted only when the ad reports ShowResult.Finished; skipped or
                // failed ads leave the panel closed.
                GameManager.Instance.ShowAd((result)=>{
                    if (result == ShowResult.Finished)
                    {
                        growUpPetLotteryResult.SetActive(true);
                        Reward rewardAds = GameManager.Instance.GetPetFreeLotteryReward();
                        if (rewardAds != null)
                        {
                            ShowPetLotteryResult(rewardAds);
                        }
                    }
                });
                break;
            case "GrowUpPetLotteryBackBtn":
                // The free-draw button is greyed here, but RefreshInfo recomputes its state from
                // IsFreeLotteryRewardReceived whenever the pet tab is active.
                growUpPetLotteryResult.SetActive(false);
                growUpPetFreeLotteryBtn.GetComponent<Button>().interactable = false;
                RefreshInfo(toggleIdx);
                break;
            case "GrowUpPetUnlockBtn":
                // Unlocks the centred pet, passing its id and its price (the number of pet items
                // needed) to GameManager.
                PetInfo unlockPetInfo = GameManager.Instance.GetPetInfo(curIndex);
                GameManager.Instance.SetPetUnlock(unlockPetInfo.id, unlockPetInfo.price);
                break;
            case "GrowUpEquipTipBg":
                growUpEquipTipBg.SetActive(false);
                break;
            // Each equipment button passes its slot, 0 to 5, which ChangeRoleCamera stores as
            // FittingRoomFrameWrapper.equipType before switching to the fitting room.
            case "GrowUpEquipBtn01":
                MovingALL(0, false, () =>
                {
                    DestroyData();
                });
                break;
            case "GrowUpEquipBtn02":
                MovingALL(1, false, () =>
                {
                    DestroyData();
                });
                break;
            case "GrowUpEquipBtn03":
                MovingALL(2, false, () =>
                {
                    DestroyData();
                });

                break;
            case "GrowUpEquipBtn04":
                MovingALL(3, false, () =>
                {
                    DestroyData();
                });
                break;
            case "GrowUpEquipBtn05":
                MovingALL(4, false, () =>
                {
                    DestroyData();
                });

                break;
            case "GrowUpEquipBtn06":
                MovingALL(5, false, () =>
                {
                    DestroyData();
                });

                break;
            // Does nothing beyond the click sound.
            case "GrowUpToggle_Pet":
                break;
            default:
                MyDebug.LogYellow("Can not find Button: " + btn.name);
                break;
        }
        if (!isNeedPlaySound)
        {
            GameManager.Instance.PlaySound(AudioID.ClickButton);
        }
    }

    protected override void OnToggleClick(Toggle tgl)
    {
    }

    //刷新金币数目
    private void RefreshGold()
    {
        GameManager.Instance.InitText(goldCount_Text, GameManager.Instance.TotalGold.ToString());
    }

    //刷新钻石数目
    private void RefreshDiamond()
    {
        GameManager.Instance.InitText(diamondCount_Text, GameManager.Instance.TotalDiamond.ToString());
    }

    /// <summary>
    /// Destroys the old pet models first. On the role tab it loads the role models and shows one
    /// model. On the pet tab it builds five models for offsets -2..+2 around curIndex, which
    /// GetPetModels wraps. With 3 pets and curIndex 0 the slots hold pets 1, 2, 0, 1, 2, so with
    /// fewer than five pets a pet appears more than once.
    /// </summary>
    private void PrepareModels(int curToggleIndex)
    {
        ClearModels();

        if (curToggleIndex == 0)//Role
        {
            curIndex = GameManager.Instance.CurRoleID;
            allModelList = GameManager.Instance.GetAllRoleModels();
            RefreshModel();
        }
        else//Pet
        {
            growUpModelList = new List<GameObject>();
            curIndex = GameManager.Instance.CurPetID;
            allModelList = GameManager.Instance.GetAllPetModels();

            growUpModelList.Add(GetPetModels(curIndex - 2, leftLeftPos, smallScale));
            growUpModelList.Add(GetPetModels(curIndex - 1, leftPos, smallScale));
            growUpModelList.Add(GetPetModels(curIndex, middlePos, bigScale));
            growUpModelList.Add(GetPetModels(curIndex + 1, rightPos, smallScale));
            growUpModelList.Add(GetPetModels(curIndex + 2, rightRightPos, smallScale));
        }

        // Refreshes for the tab in the static toggleIdx, not for the curToggleIndex argument.
        RefreshInfo(toggleIdx);
    }
    //刷新角色模型
    private void RefreshModel()
    {
        // Reuses a role already tagged GrowUpRole, such as one left over from the fitting room.
        // Otherwise it instantiates the model at the origin turned 180 degrees about Y and equips
        // it, so equipment is applied only to new instances.
        growUpRole = GameObject.FindWithTag("GrowUpRole");

        if (growUpRole == null)
        {
            growUpRole = (GameObject)Instantiate(allModelList[curIndex], Vector3.zero, Quaternion.Euler(new Vector3(0, 180, 0)));

            GameManager.Instance.EquipAll(growUpRole);
        }
        // The tag is set on both paths, so the next search by tag finds this same instance.
        growUpRole.tag = "GrowUpRole";
        QuickSwipe quickSwipe = growUpRole.GetComponent<QuickSwipe>();
        quickSwipe.enabled = true;
        // The Win01 state is set only when an Animator is present; a model without one keeps its
        // default pose.
        Animator growUpRoleAnimator = growUpRole.GetComponent<Animator>();
        if (growUpRoleAnimator)
        {
            growUpRoleAnimator.SetInteger(aniStatus_Hash, (int)AniStatus.Win01);
        }


        // Role 0 uses one name key and every other role index uses the second.
        if (curIndex == 0)
        {
            GameManager.Instance.InitText(growUpName, "Text_00003");
        }
        else
        {
            GameManager.Instance.InitText(growUpName, "Text_00004");
        }
    }

    /// <summary>
    /// 在进入FittingRoom依赖，把角色移到FittingRoom内的初始位置。
    /// </summary>
    private void InitRolePosition()
    {
        growUpRole.transform.position = posInFittingRoom;
    }

    /// <summary>
    /// Wraps the index into 0..Length-1 before instantiating. With 6 pets, -1 becomes (−1+6)%6 = 5
    /// and 7 becomes 13%6 = 1. The prefab must carry a PetFixed component, whose Init runs before
    /// position and scale are set.
    /// </summary>
    private GameObject GetPetModels(int index, Vector3 pos, Vector3 scale)
    {
        index = (index + allModelList.Length) % allModelList.Length;
        GameObject tmp = (GameObject)Instantiate(allModelList[index]);

        PetFixed petFixed = tmp.GetComponent<PetFixed>();
        petFixed.Init();
        tmp.transform.localPosition = pos;
        tmp.transform.localScale = scale;

        return tmp;
    }

    /// <summary>
    /// Destroys each model, but the list keeps its entries; the pet branch of PrepareModels
    /// replaces the list with a new one.
    /// </summary>
    private void ClearModels()
    {
        if (growUpModelList != null && growUpModelList.Count > 0)
        {
            for (int i = 0; i < growUpModelList.Count; i++)
            {
                Destroy(growUpModelList[i]);
            }
        }
    }

    /// <summary>
    /// Advances one pet and drops the leftmost model. The new model appears at x 3.3, one slot
    /// beyond rightRightPos, so GrowUpRoleMove slides every model one slot left. With 5 pets and
    /// curIndex 4, curIndex becomes 0 and the new model is pet 2.
    /// </summary>
    private void MoveRight()
    {
        if (moveTimeInPet > 0)
        {
            return;
        }

        curIndex++;
        curIndex %= allModelList.Length;

        GameObject tmp = growUpModelList[0];
        growUpModelList.Remove(tmp);
        Destroy(tmp);

        growUpModelList.Add(GetPetModels(curIndex + 2, rightRightPos + new Vector3(1.1f, 0, 0), smallScale));
        RefreshInfo(toggleIdx);
        StartCoroutine(GrowUpRoleMove());
    }

    /// <summary>
    /// Mirror of MoveRight. It removes the rightmost model (index 4) and inserts the new pet
    /// curIndex-2 at x -3.3, so it slides in from the left. Adding Length before the modulo keeps
    /// 0-1 from going negative.
    /// </summary>
    private void MoveLeft()
    {
        if (moveTimeInPet > 0)
        {
            return;
        }

        curIndex--;
        curIndex = (curIndex + allModelList.Length) % allModelList.Length;

        GameObject tmp = growUpModelList[4];
        growUpModelList.Remove(tmp);
        Destroy(tmp);

        growUpModelList.Insert(0, GetPetModels(curIndex - 2, leftLeftPos - new Vector3(1.1f, 0, 0), smallScale));
        RefreshInfo(toggleIdx);
        StartCoroutine(GrowUpRoleMove());
    }

    //刷新界面上的信息
    private void RefreshInfo(int curToggleIndex)
    {
        Debug.Log("curToggleIndex ===>" + curToggleIndex);
        if (curToggleIndex == 0)
        {
            if (curIndex == 0)
            {
                GameManager.Instance.InitText(growUpName, "Text_00003");
            }
            else
            {
                GameManager.Instance.InitText(growUpName, "Text_00004");
            }

            // Icons are matched to equipment by position, so the equipment list must have at least
            // as many entries as there are GrowUpEquipBtnImg images.
            List<EquipInfo> equipList = GameManager.Instance.GetEquipInfo();
            List<Image> equipImgList = CommonTool.GetComponentsContainName<Image>(growUpEquipContentBg, "GrowUpEquipBtnImg");
            for (int i = 0; i < equipImgList.Count; i++)
            {
                GameManager.Instance.InitImage(equipImgList[i], equipList[i].icon);
            }

            List<EquipItem> equipItemList = CommonTool.GetComponentsContainName<EquipItem>(this.gameObject, "EquipItem");
            // Only equipment with skillID >= 0 is passed on, and item i receives entry i of that
            // filtered list, so the filtered list must be at least as long as the EquipItem list.
            ArrayList list =
                new ArrayList(equipList.FindAll(x => x.skillID >= 0));
            for (int i = 0; i < equipItemList.Count; i++)
            {
                equipItemList[i].SendMessage("InitDetailWin", growUpEquipTipBg);
                equipItemList[i].SendMessage("InitPrefabItem", list[i]);
            }
        }
        else
        {
            // The free draw stays clickable, and its badge visible, only until the free reward has
            // been received.
            growUpPetFreeLotteryBtn.GetComponent<Button>().interactable = (!GameManager.Instance.IsFreeLotteryRewardReceived);
            redPoint.SetActive(!GameManager.Instance.IsFreeLotteryRewardReceived);

            PetInfo petInfo = GameManager.Instance.GetPetInfo(curIndex);

            //测试用的宠物ID
            Test.instance.petInfo = petInfo;

            growUpName.text = GameManager.Instance.GetLanguage(petInfo.name);
            // Select is disabled for the already-active pet. Unlock is clickable once the owned
            // count reaches the price, and it is shown only while the pet is locked.
            growUpPetSelectBtn.interactable = !(curIndex == GameManager.Instance.CurPetID);
            growUpPetUnlockBtn.interactable = (petInfo.price <= GameManager.Instance.GetTotalPetCount(curIndex));
            growUpPetUnlockBtn.gameObject.SetActive(!petInfo.unlock);

            ArrayList list = new ArrayList(petInfo.skillInfoList);
            // The empty placeholder shows when the pet has at most one skill entry.
            emptyObj.SetActive(list.Count <= 1);

            growUpPetGrid.InitList(list, "PetItem", null, null, true, false, petInfo.unlock);
            growUpPetInfoIcon.gameObject.SetActive(!petInfo.unlock);
            // For a locked pet it shows progress as owned count over price. With 3 owned and a
            // price of 10 the text reads "3/10", and Unlock stays greyed.
            if (!petInfo.unlock)
            {
                Goods tmp = GameManager.Instance.GetGoods(petInfo.petID);
                GameManager.Instance.InitImage(growUpPetInfoIcon, tmp.icon);
                int curCount = GameManager.Instance.GetTotalPetCount(curIndex);
                growUpPetInfoText.text = curCount + "/" + petInfo.price;
            }
        }

        //初始化拖动时对应的对象
        if ((growUpModelList != null && growUpModelList.Count > 3))
        {
            dragRotationPet.target = growUpModelList[2];
        }

        RefreshPetRedPoint();
    }

    //更新角色信息
    void OnGrowUpInfoChanged()
    {
        RefreshRoleRedPoint();
        RefreshPetRedPoint();
        RefreshInfo(toggleIdx);
    }

    private void RefreshRoleRedPoint()
    {
        roleRedPoint.gameObject.SetActive(GameManager.Instance.EquipRedPoint);
    }

    private void RefreshPetRedPoint()
    {
        petRedPoint.gameObject.SetActive(GameManager.Instance.PetRedPoint);
    }

    /// <summary>
    /// Records each model's start transform, then blends it towards its slot position and scale.
    /// Progress grows by deltaTime*2, so a slide takes about 0.5 s; at 30 fps that is about 0.067
    /// per frame, or 15 frames. After the loop every model is set exactly on its slot so no
    /// rounding is left over.
    /// </summary>
    IEnumerator GrowUpRoleMove()
    {
        moveTimeInPet = 0;

        Vector3 originalPos0 = growUpModelList[0].transform.position;
        Vector3 originalScale0 = growUpModelList[0].transform.localScale;

        Vector3 originalPos1 = growUpModelList[1].transform.position;
        Vector3 originalScale1 = growUpModelList[1].transform.localScale;

        Vector3 originalPos2 = growUpModelList[2].transform.position;
        Vector3 originalScale2 = growUpModelList[2].transform.localScale;

        Vector3 originalPos3 = growUpModelList[3].transform.position;
        Vector3 originalScale3 = growUpModelList[3].transform.localScale;

        Vector3 originalPos4 = growUpModelList[4].transform.position;
        Vector3 originalScale4 = growUpModelList[4].transform.localScale;


        while (moveTimeInPet < 1)
        {
            moveTimeInPet += Time.deltaTime * 2;
            growUpModelList[0].transform.position = Vector3.Lerp(originalPos0, leftLeftPos, moveTimeInPet);
            growUpModelList[0].transform.localScale = Vector3.Lerp(originalScale0, smallScale, moveTimeInPet);

            growUpModelList[1].transform.position = Vector3.Lerp(originalPos1, leftPos, moveTimeInPet);
            growUpModelList[1].transform.localScale = Vector3.Lerp(originalScale1, smallScale, moveTimeInPet);

            growUpModelList[2].transform.position = Vector3.Lerp(originalPos2, middlePos, moveTimeInPet);
            growUpModelList[2].transform.localScale = Vector3.Lerp(originalScale2, bigScale, moveTimeInPet);
            growUpModelList[3].transform.position = Vector3.Lerp(originalPos3, rightPos, moveTimeInPet);
            growUpModelList[3].transform.localScale = Vector3.Lerp(originalScale3, smallScale, moveTimeInPet);

            growUpModelList[4].transform.position = Vector3.Lerp(originalPos4, rightRightPos, moveTimeInPet);
            growUpModelList[4].transform.localScale = Vector3.Lerp(originalScale4, smallScale, moveTimeInPet);
            yield return null;
        }

        growUpModelList[0].transform.position = leftLeftPos;
        growUpModelList[0].transform.localScale = smallScale;

        growUpModelList[1].transform.position = leftPos;
        growUpModelList[1].transform.localScale = smallScale;

        growUpModelList[2].transform.position = middlePos;
        growUpModelList[2].transform.localScale = bigScale;

        growUpModelList[3].transform.position = rightPos;
        growUpModelList[3].transform.localScale = smallScale;

        growUpModelList[4].transform.position = rightRightPos;
        growUpModelList[4].transform.localScale = smallScale;

        //幽魂的面板上会有一个特效
        if (growUpModelList[2].name.Contains("05"))
        {
            ParticleSystem particleSystem = growUpModelList[2].GetComponentInChildren<ParticleSystem>(true);
            if (particleSystem != null)
            {
                particleSystem.gameObject.SetActive(true);
            }
        }
        else
        {
            // Otherwise only the first active particle system among the five models is switched
            // off. GetComponentInChildren without includeInactive skips inactive ones, and the
            // loop stops at the first match.
            foreach (GameObject g in growUpModelList)
            {
                var ps = g.GetComponentInChildren<ParticleSystem>();
                if (ps != null)
                {
                    ps.gameObject.SetActive(false);
                    break;
                }
            }
        }

        // Clearing progress re-enables MoveLeft and MoveRight.
        moveTimeInPet = 0;
    }

    //调用刷新结果的线程
    private void ShowPetLotteryResult(Reward reward)
    {
        // Starts the delayed fill as a coroutine, so the click handler returns at once.
        StartCoroutine(WaitShowPetLotteryResult(reward));
    }

    //UI上的图片晚0.2秒再刷新
    IEnumerator WaitShowPetLotteryResult(Reward reward)
    {
        // Clears the old text and hides the icon first, so the previous reward is not visible
        // during the 0.2 s wait.
        growUpPetLotteryResult_Text.text = string.Empty;

        Image iconImg = CommonTool.GetComponentByName<Image>(this.gameObject, "RewardIcon01");
        iconImg.gameObject.SetActive(false);

        yield return new WaitForSeconds(0.2f);

        Goods goods = GameManager.Instance.GetGoods(reward.id);
        // The localized template is filled by string.Format with the goods name as argument 0 and
        // the reward count as argument 1.
        GameManager.Instance.InitText(growUpPetLotteryResult_Text, "Text_00007");
        string goodsName = GameManager.Instance.GetLanguage(goods.name);
        growUpPetLotteryResult_Text.text = string.Format(growUpPetLotteryResult_Text.text, goodsName, reward.count);
        iconImg.gameObject.SetActive(true);
        GameManager.Instance.InitImage(iconImg, goods.icon);
    }

    #region FittingRoom
    /// <summary>
    /// Makes the title, switch button, equipment list and every equipment button visible before any
    /// slide animation starts.
    /// </summary>
    private void ShowAllUI()
    {
        growUpTitle.SetActive(true);
        growUpRoleSwitchBtn.SetActive(true);
        growUpEquipScrollRect.SetActive(true);
        for (int i = 0; i < growUpEquipBtnList.Count; i++)
        {
            growUpEquipBtnList[i].SetActive(true);
        }
    }

    void OnPlayerClicked()
    {
    }

    /// <summary>
    /// Starts all slides at once; each lasts moveTimeOfCamera (0.4 s). Only the title's MoveUI
    /// carries the finish callback, so it fires once. Equipment buttons mirror horizontally and the
    /// other widgets vertically. A true isFromFittingRoom reverses every slide.
    /// </summary>
    private void MovingALL(int type, bool isFromFittingRoom = false, Action finish = null)
    {
        StartCoroutine(MoveUI(growUpTitle, false, isFromFittingRoom, finish));
        StartCoroutine(MoveUI(growUpRoleSwitchBtn, false, isFromFittingRoom));
        for (int i = 0; i < growUpEquipBtnList.Count; i++)
        {
            StartCoroutine(MoveUI(growUpEquipBtnList[i], true, isFromFittingRoom));
        }
        StartCoroutine(MoveUI(growUpEquipScrollRect, false, isFromFittingRoom));
        StartCoroutine(ChangeRoleCamera(type, isFromFittingRoom));
        StartCoroutine(ChangeRoleModel(isFromFittingRoom));
        StartCoroutine(ChangeRoleRoot(isFromFittingRoom));
    }

    /// <summary>
    /// Lerps the role camera's viewport rect over moveTimeOfCamera. At the end it stores a
    /// non-negative type as the fitting-room equipment slot. When leaving for the fitting room, it
    /// stops this component's remaining coroutines and then switches frames.
    /// </summary>
    IEnumerator ChangeRoleCamera(int type, bool isFromFittingRoom)
    {
        MyDebug.LogYellow("ChangeRoleCamera MoveUI Start");

        Camera roleCamera = growUpRoleCamera.GetComponent<Camera>();
        Vector4 start = new Vector4(0, 0, 1, 1);
        Vector4 target = new Vector4(0, 0, 1, 1);

        if (isFromFittingRoom)
        {
            Vector4 tmp = start;
            start = target;
            target = tmp;

            roleCamera.rect = new Rect(start.x, start.y, start.z, start.w);
        }

        Vector4 tmpVector4 = start;

        float time = 0;
        while (time < moveTimeOfCamera)
        {
            time += Time.deltaTime;

            tmpVector4 = Vector4.Lerp(start, target, time / moveTimeOfCamera);
            roleCamera.rect = new Rect(tmpVector4.x, tmpVector4.y, tmpVector4.z, tmpVector4.z);

            yield return null;
        }

        roleCamera.rect = new Rect(target.x, target.y, target.z, target.w);

        if (type >= 0)
        {
            FittingRoomFrameWrapper.equipType = type;
        }
        //这个完全是为了做UI会特地附加的。
        if (!isFromFittingRoom)
        {
            base.StopAllCoroutines();
            GameManager.Instance.SwitchWrapper(GuiFrameID.FittingRoomFrameWrapper);
        }
    }

    /// <summary>
    /// With isFromFittingRoom false, the role moves from posInFittingRoom (0,-400,2.5) at scale 0.7
    /// to (0,-400.8,3) at scale 1; true swaps both ends. Vector3.Lerp clamps its factor to 1 when
    /// the last frame overshoots the duration.
    /// </summary>
    IEnumerator ChangeRoleModel(bool isFromFittingRoom)
    {
        MyDebug.LogYellow("ChangeRoleModel MoveUI Start");



        Vector3 start = posInFittingRoom;
        Vector3 target = new Vector3(0, -400.8f, 3);


        Vector3 startScale = scaleInFittingRoom;
        Vector3 endScale = Vector3.one;

        if (isFromFittingRoom)
        {
            Vector3 tmp = start;
            start = target;
            target = tmp;

            tmp = startScale;
            startScale = endScale;
            endScale = tmp;
        }

        float time = 0;
        while (time < moveTimeOfCamera)
        {
            time += Time.deltaTime;
            growUpRole.transform.position = Vector3.Lerp(start, target, time / moveTimeOfCamera);
            growUpRole.transform.localScale = Vector3.Lerp(startScale, endScale, time / moveTimeOfCamera);

            yield return null;
        }

        growUpRole.transform.position = target;
        growUpRole.transform.localScale = endScale;
    }

    /// <summary>
    /// Moves the GrowUpRoleUIRoot child of the role camera between local positions (0,141.8,277.9)
    /// and (0,93.6,186.4). If that child is missing the coroutine ends at once.
    /// </summary>
    IEnumerator ChangeRoleRoot(bool isFromFittingRoom)
    {
        MyDebug.LogYellow("ChangeRoleRoot MoveUI Start");

        Transform growUpRoleUIRoot = growUpRoleCamera.transform.Find("GrowUpRoleUIRoot");

        if (growUpRoleUIRoot)
        {
            //Set RootUI
            Vector3 start = new Vector3(0, 141.8f, 277.9f);
            Vector3 target = new Vector3(0, 93.6f, 186.4f);
            if (isFromFittingRoom)
            {
                Vector3 tmp = start;
                start = target;
                target = tmp;

                growUpRoleUIRoot.localPosition = start;
            }

            float time = 0;
            while (time < moveTimeOfCamera)
            {
                time += Time.deltaTime;

                growUpRoleUIRoot.localPosition = Vector3.Lerp(start, target, time / moveTimeOfCamera);

                yield return null;
            }
            growUpRoleUIRoot.localPosition = target;
        }
    }

    /// <summary>
    /// Slides a widget from its current anchored position to that position mirrored across one
    /// axis. When returning from the fitting room it first jumps to the mirror, then slides back.
    /// Example: a button laid out at (0,120) jumps to (0,-120) and moves back to (0,120). Each call
    /// mirrors the current position, so repeating it in the same direction flips the widget back
    /// and forth.
    /// </summary>
    IEnumerator MoveUI(GameObject obj, bool isHorizontal, bool isFromFittingRoom, Action finish = null)
    {
        MyDebug.LogYellow("GrowUp MoveUI Start:" + obj.name);
        obj.SetActive(true);
        RectTransform rect = obj.GetComponent<RectTransform>();

        if (rect)
        {
            //Active UI
            Vector2 start = rect.anchoredPosition;
            Vector2 target = isHorizontal ? new Vector2(-start.x, start.y) : new Vector2(start.x, -start.y);

            if (isFromFittingRoom)
            {
                Vector2 tmp = start;
                start = target;
                target = tmp;

                rect.anchoredPosition = start;
            }

            float time = 0;
            while (time < moveTimeOfCamera)
            {
                time += Time.deltaTime;

                // The RectTransform is checked again each frame, so a widget destroyed mid-slide
                // stops being written to instead of throwing.
                if (rect)
                {
                    rect.anchoredPosition = Vector2.Lerp(start, target, time / moveTimeOfCamera);
                }
                yield return null;
            }
            if (rect)
            {
                rect.anchoredPosition = target;
            }
            // The callback runs only on the RectTransform path, and only once; a widget without a
            // RectTransform never fires it.
            if (finish != null)
            {
                finish();
                finish = null;
            }
        }
    }

    /// <summary>
    /// Applies the end state without animation. When going out it stores the equipment slot,
    /// switches to the fitting room, and puts the role at (0,-400.8,3) at scale 1 with the UI root
    /// at depth 100. When coming in it uses (0,-400,2.5), scale 0.65 and depth 90.5. It needs a
    /// GrowUpRoleUIRoot child under the role camera.
    /// </summary>
    private void ChangeUI(bool isIn, int type)
    {
        Camera roleCamera = growUpRoleCamera.GetComponent<Camera>();
        roleCamera.rect = isIn ? new Rect(0, 0, 1, 1) : new Rect(0, 0, 1, 1);

        if (!isIn)
        {
            FittingRoomFrameWrapper.equipType = type;
            GameManager.Instance.SwitchWrapper(GuiFrameID.FittingRoomFrameWrapper);
        }

        growUpRole.transform.position = isIn ? new Vector3(0, -400, 2.5f) : new Vector3(0, -400.8f, 3);
        growUpRole.transform.localScale = isIn ? new Vector3(0.65f, 0.65f, 0.65f) : Vector3.one;

        Transform growUpRoleUIRoot = growUpRoleCamera.transform.Find("GrowUpRoleUIRoot");
        //Set RootUI
        growUpRoleUIRoot.localPosition = isIn ? new Vector3(0, 0, 90.5f) : new Vector3(0, 0, 100);
    }
    #endregion

    //决定默认打开哪个页签
    public void InitPet()
    {
        toggleIdx = 1;
    }

    public void InitEquip()
    {
        toggleIdx = 0;
    }

    //从FittingRoom待过来的时候会呗使用
    private void Init(int index)
    {
        //初始化Pet的显示层的相机创建
        growUpPetCamera = GameManager.Instance.InitGrowUpPetCamera();
        growUpPetCamera.GetComponent<Camera>().enabled = index == 1;

        //查找已有的角色相机，没有的话再创建
        growUpRoleCamera = GameObject.FindGameObjectWithTag("GrowUpRoleCamera");

        if (growUpRoleCamera == null)
        {
            growUpRoleCamera = GameManager.Instance.InitGrowUpRoleCamera();
        }

        if (growUpRoleCamera != null)
        {
            growUpRoleCamera.GetComponent<Camera>().enabled = index == 0;
        }

        growUpPetBg.SetActive(index == 1);
        growUpEquipContentBg.SetActive(index == 0);
        growUpPetContentBg.SetActive(index == 1);

        // Reads the static toggleIdx, which Start also passes in as index, so both refer to the
        // same tab.
        PrepareModels(GrowUpFrameWrapper.toggleIdx);

        // On the role tab the UI and role slide in from the fitting-room layout. Type -1 leaves
        // the equipment slot unchanged, and the true flag keeps ChangeRoleCamera from switching
        // frames.
        if (index == 0)
        {
            MovingALL(-1, true);
        }
    }

    //销毁所有内容的接口函数
    private void DestroyData()
    {
        Destroy(growUpPetCamera);
    }
}
