/*
 * Lets the player pan, fling and pinch-zoom a park, keeps its buildings' levels and prices up to
 * date, and walks the player's character between buildings. Touch events from EasyTouch and the
 * QuickPinch/QuickDrag components on this object feed the handlers below. A two-finger touch moves
 * this object's pivot under the fingers and re-parents ParkContent to it, so scaling this
 * transform zooms around that point. Building data comes from GameManager when the park starts and
 * again whenever its level-up or shop events fire. The character's walk runs on an InvokeRepeating
 * timer that starts DOTween path tweens.
 */
using DG.Tweening;
using HedgehogTeam.EasyTouch;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PlaygroundController : MonoBehaviour
{
    /// <summary>
    /// Half-size of the park in unscaled units, multiplied by the current scale when clamping the
    /// pivot and the fling.
    /// </summary>
    public static int radius = 50;

    /// <summary>
    /// Multiplies the screen-fraction finger delta into world units for each frame of the fling.
    /// </summary>
    private float swipeSensibility = 100.0f;
    /// <summary>
    /// Multiplies deltaPinch × deltaTime into a change of uniform scale.
    /// </summary>
    private float pinchSensibility = 0.25f;
    /// <summary>
    /// Scale limits are multiples of initScale, so the allowed zoom range is 0.5× to 2× the
    /// starting scale.
    /// </summary>
    private float maxScale = 2f;
    private float minScale = 0.5f;

    public List<Way> startWays;

    [HideInInspector]
    public Vector3 initScale;

    /// <summary>
    /// Set by a touch start and cleared when two fingers lift, so a fling after a drag only happens
    /// while it is true.
    /// </summary>
    private bool canGoMoving;
    /// <summary>
    /// True between a two-finger start and a two-finger up, so a drag in that time keeps the pivot
    /// set by the pinch.
    /// </summary>
    private bool is2Finger;

    /// <summary>
    /// Null means the next walk starts from startWays; otherwise the next way starts at the
    /// building this one ended at.
    /// </summary>
    private Way lastWay;
    private Collider thisCollider;
    private Transform target;
    private Transform parkContent;
    private FunBuildingItem[] funBuildingItems;
    private FoodBuildingItem[] foodBuildingItems;
    private PlaygroundBuildingItem[] playgroundBuildingItems;
    private BoxCollider collider;

    void Start()
    {
        QuickPinch pinchDetector = GetComponent<QuickPinch>();
        pinchDetector.onPinchAction.AddListener(OnPinchAction);

        QuickDrag dragDetector = GetComponent<QuickDrag>();
        dragDetector.onDragStart.AddListener(OnDragStart);
        dragDetector.onDragEnd.AddListener(OnDragEnd);

        EasyTouch.On_TouchStart2Fingers += On_TouchStart2Fingers;
        EasyTouch.On_TouchStart += On_TouchStart;
        EasyTouch.On_TouchUp2Fingers += On_TouchUp2Fingers;

        thisCollider = GetComponent<Collider>();
        parkContent = transform.Find("ParkContent");
        dragDetector.target = parkContent;

        // Passing true includes inactive children, so buildings that are hidden now still receive
        // levels and prices.
        funBuildingItems = GetComponentsInChildren<FunBuildingItem>(true);
        foodBuildingItems= GetComponentsInChildren<FoodBuildingItem>(true);
        playgroundBuildingItems = GetComponentsInChildren<PlaygroundBuildingItem>(true);

        // Each subscription here is removed in OnDestroy so these events do not call into a
        // destroyed object.
        GameManager.Instance.onFunBuildingLevelUp += RefreshFunBuildingInfo;
        GameManager.Instance.onFoodBuildingLevelUp += RefreshFoodBuildingInfo;
        GameManager.Instance.onShopInfoChanged += RefreshBuildingPrice;
        StartCoroutine(InitPark());

        Shader.SetGlobalVector("_QOffset", Vector4.zero);
        collider = GetComponent<BoxCollider>();
        Debug.Log("isInFunGround ===>" + GameManager.Instance.isInFunGround);
        // Must come after the BoxCollider lookup, because ChangeIsAllowDrag switches that collider
        // on or off.
        ChangeIsAllowDrag(GameManager.Instance.isInFunGround);
    }

    private void OnDestroy()
    {

        GameManager.Instance.onFunBuildingLevelUp -= RefreshFunBuildingInfo;
        GameManager.Instance.onFoodBuildingLevelUp-= RefreshFoodBuildingInfo;
        GameManager.Instance.onShopInfoChanged -= RefreshBuildingPrice;

        EasyTouch.On_TouchStart2Fingers -= On_TouchStart2Fingers;
        EasyTouch.On_TouchStart -= On_TouchStart;
        EasyTouch.On_TouchUp2Fingers -= On_TouchUp2Fingers;

    }

    /// <summary>
    /// Keeps sliding the park after a drag by the gesture's last finger delta, scaled by an inertia
    /// that drops 20% per frame. The loop runs while inertia is above 0.05: 0.8^13 ≈ 0.055 still
    /// runs and 0.8^14 ≈ 0.044 stops, so a fling lasts 14 frames. Each axis stops for good once
    /// ParkContent passes its bound.
    /// </summary>
    private IEnumerator GoOnMoving(Gesture current)
    {
        float inertia = 1f;
        float coefficientX = 1;
        float coefficientZ = 1;

        while (inertia > 0.05f)
        {
            transform.Translate(Vector3.right * current.deltaPosition.x / Screen.width * swipeSensibility * inertia * coefficientX, Space.World);
            transform.Translate(Vector3.forward * current.deltaPosition.y / Screen.height * swipeSensibility * inertia * coefficientZ, Space.World);
            inertia *= 0.8f;

            if (Mathf.Abs(parkContent.position.x) >= radius * transform.localScale.x)
            {
                coefficientX = 0;
            }
            // The z bound is off-centre: at scale 1 the fling stops past z = 15 or below z = -85.
            if (parkContent.position.z >= (radius - 35) * transform.localScale.z || parkContent.position.z <= -(radius + 35) * transform.localScale.z)
            {
                coefficientZ = 0;
            }

            yield return null;
        }
    }

    /// <summary>
    /// Stores the starting scale used by the pinch limits, fills in building levels, then reports
    /// loading progress as 20, 60 and 100 over 1.5 seconds.
    /// </summary>
    private IEnumerator InitPark()
    {
        GameManager.Instance.LoadingPercent = 20f;
        initScale = transform.localScale;
        InitParkBuildingInfo();
        yield return new WaitForSeconds(1f);
        GameManager.Instance.LoadingPercent = 60f;
        yield return new WaitForSeconds(0.5f);
        GameManager.Instance.LoadingPercent = 100f;
    }

    /// <summary>
    /// A building whose index is negative or past the end of the saved level list is shown at level
    /// 0.
    /// </summary>
    private void InitParkBuildingInfo()
    {
        List<int> allFunBuildingsLevel = GameManager.Instance.GetFunBuildingAllLevel();
        List<int> allFoodBuildingsLevel = GameManager.Instance.GetFoodBuildingAllLevel();

        for (int i = 0; i < funBuildingItems.Length; i++)
        {
            int level = 0;
            int index = funBuildingItems[i].buildingIndex;
            if (index >= 0 && index < allFunBuildingsLevel.Count)
            {
                level = allFunBuildingsLevel[index];
            }
            funBuildingItems[i].RefreshFunBuilding(level);
        }

        for (int i = 0; i < foodBuildingItems.Length; i++)
        {
            int level = 0;
            int index = foodBuildingItems[i].buildingIndex;
            if (index >= 0 && index < allFoodBuildingsLevel.Count)
            {
                level = allFoodBuildingsLevel[index];
            }
            foodBuildingItems[i].RefreshFoodBuilding(level);
        }
    }

    /// <summary>
    /// Reads the new level for one index, with 0 if that index is not in the list, and updates
    /// every item sharing that index. Prices are then refreshed for every building, not only this
    /// one.
    /// </summary>
    private void RefreshFunBuildingInfo(int index)
    {
        List<int> allFunBuildingsLevel = GameManager.Instance.GetFunBuildingAllLevel();

        int level = 0;
        try
        {
            level = allFunBuildingsLevel[index];
        }
        catch
        {
            level = 0;
        }

        for (int i = 0; i < funBuildingItems.Length; i++)
        {
            if (funBuildingItems[i].buildingIndex == index)
            {
                funBuildingItems[i].RefreshFunBuilding(level);
            }
        }

        RefreshBuildingPrice();
    }

    private void RefreshFoodBuildingInfo(int index)
    {
        List<int> allFoodBuildingsLevel = GameManager.Instance.GetFoodBuildingAllLevel();

        int level = 0;
        try
        {
            level = allFoodBuildingsLevel[index];
        }
        catch
        {
            level = 0;
        }

        for (int i = 0; i < foodBuildingItems.Length; i++)
        {
            if (foodBuildingItems[i].buildingIndex == index)
            {
                foodBuildingItems[i].RefreshFoodBuilding(level);
            }
        }
        RefreshBuildingPrice();
    }

    public void RefreshBuildingPrice()
    {
        for (int i = 0; i < funBuildingItems.Length; i++)
        {
            funBuildingItems[i].RefreshFunBuildingPrice();
        }
        for (int i = 0; i < foodBuildingItems.Length; i++)
        {
            foodBuildingItems[i].RefreshFoodBuildingPrice();
        }
    }

    /// <summary>
    /// Returns at once if the walk timer is already running, so repeated calls do not stack timers.
    /// Otherwise the first call to MovingToNextBuilding runs now and then every 10 seconds.
    /// </summary>
    public void StartMovingRole()
    {
        if (IsInvoking("MovingToNextBuilding"))
        {
            return;
        }
        
        lastWay = null;
        target = GameManager.Instance.PlayerCtrl.transform;
        InvokeRepeating("MovingToNextBuilding", 0, 10);
    }

    /// <summary>
    /// Opening the main frame stops all of this object's invokes, which ends the walk loop.
    /// </summary>
    private void MovingToNextBuilding()
    {
        if (GameManager.Instance.IsWrapperActive(GuiFrameID.MainFrameWrapper))
        {
            CancelInvoke();
            return;
        }

        Way way = null;
        if (lastWay == null)
        {
            int startBuildingIndex = Random.Range(0, startWays.Count);
            way = startWays[startBuildingIndex];
        }
        else
        {
            // The chosen way is rerolled while it leads straight back to where the last one
            // started.
            way = playgroundBuildingItems[lastWay.to].GetRandomWay();
            while (way.to == lastWay.from) //防止开根条
            {
                way = playgroundBuildingItems[lastWay.to].GetRandomWay();
            }
        }

        lastWay = way;

        Vector3[] wayPointPositions = new Vector3[way.wayPoints.Count];
        for (int i = 0; i < way.wayPoints.Count; i++)
        {
            wayPointPositions[i] = way.wayPoints[i].localPosition;
        }

        // The walk takes one second per waypoint, so a way with 5 points lasts 5 seconds at linear
        // speed.
        float pathTime = wayPointPositions.Length * 1f;
        // The character jumps to the first waypoint before the tween starts, whatever it was doing
        // before.
        GameManager.Instance.PlayerCtrl.transform.localPosition = wayPointPositions[0];
        // SetOptions(false) leaves the path open, and SetLookAt turns the character to face a
        // point just ahead on the path.
        Tween tween = target.DOLocalPath(wayPointPositions, pathTime, PathType.CatmullRom).SetOptions(false).SetLookAt(0.001f).OnStart(OnWayStart).OnComplete(OnWayComplete);
        tween.SetEase(Ease.Linear);
    }

    /// <summary>
    /// Adds the Player and Equip layers to the camera mask so the character is drawn while it
    /// walks.
    /// </summary>
    void OnWayStart()
    {
        GameManager.Instance.MainCamera.cullingMask |= 1 << LayerMask.NameToLayer("Player");
        GameManager.Instance.MainCamera.cullingMask |= 1 << LayerMask.NameToLayer("Equip");
    }

    /// <summary>
    /// Drops any pitch and roll left by the look-at, keeping only the heading.
    /// </summary>
    void OnWayComplete()
    {
        GameManager.Instance.PlayerCtrl.transform.localEulerAngles = new Vector3(0, GameManager.Instance.PlayerCtrl.transform.localEulerAngles.y, 0);
        // A level-0 destination restarts the timer, so the next walk starts at once and then every
        // 10 seconds. Otherwise the character layers are hidden again until the next timed walk.
        if (playgroundBuildingItems[lastWay.to].buildingLevel == 0)//等待10秒
        {
            CancelInvoke("MovingToNextBuilding");
            InvokeRepeating("MovingToNextBuilding", 0, 10);
        }
        else
        {
            GameManager.Instance.MainCamera.cullingMask &= ~(1 << LayerMask.NameToLayer("Player"));
            GameManager.Instance.MainCamera.cullingMask &= ~(1 << LayerMask.NameToLayer("Equip"));
        }
    }

    /// <summary>
    /// Moves this object's pivot onto ParkContent's position without moving ParkContent. It briefly
    /// becomes a child of ParkContent to zero its offset, then takes ParkContent back as its only
    /// child. DetachChildren drops every child, and only ParkContent is re-attached.
    /// </summary>
    public void RefreshPosition()
    {
        transform.DetachChildren();
        transform.SetParent(parkContent);
        transform.localPosition = Vector3.zero;

        transform.SetParent(null);
        parkContent.SetParent(transform);
    }

    void On_TouchStart2Fingers(Gesture gesture)
    {
        if (GameManager.Instance.IsWrapperActive(GuiFrameID.PlaygroundFrameWrapper))
        {
            MyDebug.LogYellow("On_TouchStart2Fingers");
            is2Finger = true;
            // Unparenting first lets the pivot move while ParkContent stays where it is on screen.
            transform.DetachChildren();
            Ray ray = GameManager.Instance.MainCamera.ScreenPointToRay(gesture.position);
            RaycastHit hit;
            if (thisCollider.Raycast(ray, out hit, 1000f))
            {
                MyDebug.LogYellow("hit.point:" + hit.point);
                Vector3 pos = Vector3.zero;
                // The touch point is clamped to a square of ±radius × scale on x and z, and y is
                // set to 0. For example, at scale 1.5 a hit at x = 90 becomes x = 75.
                float r = radius * Mathf.Abs(transform.localScale.x);
                pos.x = Mathf.Clamp(hit.point.x, -r, r);
                pos.z = Mathf.Clamp(hit.point.z, -r, r);
                transform.position = pos;
            }
            parkContent.SetParent(transform);
        }
    }

    void On_TouchUp2Fingers(Gesture gesture)
    {
        if (GameManager.Instance.IsWrapperActive(GuiFrameID.PlaygroundFrameWrapper))
        {
            MyDebug.LogYellow("On_TouchUp2Fingers");
            is2Finger = false;
            canGoMoving = false;
        }
    }

    void On_TouchStart(Gesture gesture)
    {
        if (GameManager.Instance.IsWrapperActive(GuiFrameID.PlaygroundFrameWrapper))
        {
            MyDebug.LogYellow("On_TouchStart");
            canGoMoving = true;
        }
    }

    void OnPinchAction(Gesture current)
    {
        if (!GameManager.Instance.IsWrapperActive(GuiFrameID.PlaygroundFrameWrapper))
        {
            return;
        }

        if (current.type == EasyTouch.EvtType.On_Pinch)
        {
            // Adds the same amount to every axis: deltaPinch 40 × deltaTime 0.02 × 0.25 = +0.2 per
            // axis.
            Vector3 targetScale = transform.localScale + Vector3.one * current.deltaPinch * Time.deltaTime * pinchSensibility;

            // If any axis would pass a limit, the whole scale is set to that limit.
            if (targetScale.x > maxScale * initScale.x ||
                targetScale.y > maxScale * initScale.y ||
                targetScale.z > maxScale * initScale.z)
            {
                transform.localScale = maxScale * initScale;
                return;
            }

            if (targetScale.x < minScale * initScale.x ||
                targetScale.y < minScale * initScale.y ||
                targetScale.z < minScale * initScale.z)
            {
                transform.localScale = minScale * initScale;
                return;
            }

            transform.localScale = targetScale;
        }
    }

    void OnDragStart(Gesture current)
    {
        MyDebug.LogYellow("OnDragStart");
        if (!is2Finger)
        {
            RefreshPosition();
        }

        // Stopping the coroutine by name works only because it is started by name in OnDragEnd.
        StopCoroutine("GoOnMoving");
    }

    void OnDragEnd(Gesture current)
    {
        MyDebug.LogYellow("canGoMoving:" + canGoMoving);
        if (canGoMoving)
        {
            StartCoroutine("GoOnMoving", current);
        }
    }

    /// <summary>
    /// Turns dragging, the BoxCollider and the buttons found now on or off together.
    /// GetComponentsInChildren without true skips inactive buttons, so buttons that become active
    /// later keep their own state.
    /// </summary>
    public void ChangeIsAllowDrag(bool isAllow)
    {
        transform.GetComponent<QuickDrag>().enabled = isAllow;
        Button[] btns = GetComponentsInChildren<Button>();
        for (int i = 0; i < btns.Length; i++)
        {
            btns[i].enabled = isAllow;
        }
		collider.enabled = isAllow;
	}
}
