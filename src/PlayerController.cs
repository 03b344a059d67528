/*
 * Drives a three-lane runner character, turning swipes into lane changes, jumps and rolls, and
 * moving it forward through a CharacterController. OnReset places the player and starts the
 * UpdateAction coroutine, which each frame counts down TimeDoor, reads touch input into
 * directInput, steers toward the chosen lane, and applies forward speed, jumps and gravity.
 * Power-ups such as sprint, magnet, fly, double jump, double gold, double score and invincibility
 * each set a timer and start a countdown coroutine that turns the effect off at zero. Calling a
 * power-up again while its timer is running only refreshes the timer, so the running coroutine
 * simply loops longer. When the game stops or lives run out, the loop ends and OnPlayerDead clears
 * timers and effects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(CharacterController))]
public class PlayerController : MonoBehaviour
{
    [HideInInspector]
    public bool isRoll; // 是否处于翻滚状态
    [HideInInspector]
    public int touchTimes; // 连续Touch的次数

    [HideInInspector]
    public AniStatus playerStatus; // 角色状态

    /// <summary>
    /// Vertical speed in units per second that CancelFly uses both to rise at the start of a flight
    /// and to sink during its last second.
    /// </summary>
    private float riseSpeed = 5.0f;
    private float gravity = 20.0f; // 重力
    private float jumpValue = 8.0f; // 跳跃力量
    /// <summary>
    /// Swipe length in screen pixels a moving touch must reach before it counts as a direction.
    /// </summary>
    private float moveThreshold = 100f;
    /// <summary>
    /// Armed when a touch begins, and cleared once that touch has produced a direction, so each
    /// touch yields at most one command.
    /// </summary>
    private bool activeInput;
    /// <summary>
    /// Set on a grounded jump while the double-jump timer is running, and consumed by the one extra
    /// jump allowed in the air.
    /// </summary>
    private bool jumpSecond;

    private float timeMagnet;
    private float timeJump;
    private float timeTouch;

    /// <summary>
    /// Remaining distance of distance-based invincibility, recomputed each frame by
    /// CancelInvincibleForDistance.
    /// </summary>
    private float distanceInvincible; // 持续无敌的距离
    /// <summary>
    /// The GameManager distance at which distance-based invincibility ends.
    /// </summary>
    private float totalDistanceInvincible; // 无敌结束时的总移动距离
    private float speedMove; // 角色移动速度

    private Vector2 startPos; // 触摸开始位置
    private Vector2 direction; // 触摸的方向
    private GameObject magnetCollision; // 磁铁碰撞体
    private GameObject doubleEffect; // 双倍特效
    private GameObject magnet; // 磁铁
    /// <summary>
    /// Velocity carried between frames: y builds up from jumps and gravity, while z is rebuilt from
    /// the game speed every frame.
    /// </summary>
    private Vector3 moveDir; // 角色移动方向
    private Animator animator; // 角色动画机
    private Animator cloudAnimator; // 云动画机
    private CharacterController characterController; // 角色控制器

    /// <summary>
    /// Target lane; CheckLane eases x toward -1.8, 0 or 1.8 for Left, Middle or Right.
    /// </summary>
    private Position positionStand; // 站位
    /// <summary>
    /// Direction command for the current frame; TouchInput clears it to Null each frame, so a swipe
    /// acts on one frame only.
    /// </summary>
    private DirectionInput directInput; // 角色点击输入方向
    private GoldRotation coinRotate; // 左右摆动
    private DizzyEffect dizzyEffect;
    private InvincibleEffect invincibleEffect;

    public float TimeDoor; // 开门时间

    public CharacterController CharacterController { get { return characterController; } }
    public bool IsDistanceInvincible { get { return distanceInvincible > 0; } } // 在距离上无敌中

    public float TimeSprint { get; private set; } // 加速的时间
    public float TimeDoubleGold { get; private set; } // 双倍金币的时间
    public float TimeDoubleScore { get; private set; } // 双倍分数的时间
    public float TimeFly { get; private set; } // 飞行的时间
    public float TimeInvincible { get; private set; } // 无敌的时间

    public bool IsMouseButtonMask
    {
        // Only this class reads the mask; other code sets it to stop a click on the player from
        // opening the fitting room.
        private get; set;
    } // 是否屏蔽角色上面的按键

    public bool isFly
    {
        get; private set;
    } // 是否飞行

    /// <summary>
    /// Cached hash of the Animator integer parameter that ChangePlayerStatus writes.
    /// </summary>
    private readonly int aniStatus_Hash = Animator.StringToHash("AniStatus");
    public static readonly string player_rightjump = "player_rightjump";
    public static readonly string player_leftjump = "player_leftjump";
    public static readonly string player_idel = "player_idel";

    /// <summary>
    /// Only colliders tagged Item that carry an Item component are collected; other triggers are
    /// ignored here.
    /// </summary>
    private void OnTriggerEnter(Collider col)
    {
        if (col.tag == "Item")
        {
            Item item = col.GetComponent<Item>();
            if (item)
            {
                item.ItemGet();
            }
        }
    }

    private void Awake()
    {
        // The same 60 seconds is restored in OnReset; UpdateAction counts it down while the game
        // runs.
        TimeDoor = 60f;
        characterController = GetComponent<CharacterController>();
        animator = GetComponent<Animator>();
        coinRotate = GetComponentInChildren<GoldRotation>();
        dizzyEffect = GetComponentInChildren<DizzyEffect>();
        invincibleEffect = GetComponentInChildren<InvincibleEffect>();
        // Transform.Find returns null for a missing child, so a prefab without MagnetCollision or
        // DoubleEffect fails here on .gameObject.
        magnetCollision = transform.Find("MagnetCollision").gameObject;
        magnet = CommonTool.GetGameObjectByName(gameObject, "Magnet");
        doubleEffect = transform.Find("DoubleEffect").gameObject;
        // The effects start hidden; the power-up methods show them and their countdown coroutines
        // hide them again.
        magnetCollision.SetActive(false);
        magnet.SetActive(false);
        dizzyEffect.gameObject.SetActive(false);
        invincibleEffect.gameObject.SetActive(false);
        doubleEffect.gameObject.SetActive(false);
    }

    /// <summary>
    /// Puts the player back at the start of a run and clears every timer, lane and input state
    /// before starting a new UpdateAction loop.
    /// </summary>
    public void OnReset()
    {
        TimeDoor = 60f;
        // Starting at z = -5 keeps TouchInput ignoring input until the player has run past z = 0.
        transform.position = new Vector3(0f, 0f, -5f);
        transform.eulerAngles = Vector3.zero;
        positionStand = Position.Middle;
        directInput = DirectionInput.Null;
        jumpSecond = false;
        isRoll = false;
        timeJump = 0f;
        timeMagnet = 0f;
        TimeDoubleGold = 0f;
        TimeDoubleScore = 0f;
        TimeSprint = 0f;
        TimeInvincible = 0f;
        distanceInvincible = 0f;
        timeTouch = 0f;
        touchTimes = 0;
        TimeFly = 0f;
        magnetCollision.SetActive(false);
        magnet.SetActive(false);
        invincibleEffect.gameObject.SetActive(false);
        CancelTouch();
        // Stopping every coroutine ends all running power-up countdowns without their cleanup
        // steps, which is why the effects are hidden by hand above.
        StopAllCoroutines();
        gameObject.SetActive(true);
        if (cloudAnimator)
        {
            Destroy(cloudAnimator.gameObject);
        }
        // Forced so the Animator gets Run even if playerStatus already held Run from the previous
        // run.
        ChangePlayerStatus(AniStatus.Run, true);
        StartCoroutine(UpdateAction());
        GameManager.Instance.ShowHighGold(false);
    }

    /// <summary>
    /// Clears power-up timers, effects and input when the run loop ends, and snaps the lane to
    /// wherever the player actually stands so a later resume steers from the right lane.
    /// </summary>
    private void OnPlayerDead()
    {
        directInput = DirectionInput.Null;
        positionStand = PlayerPositionOnDead();
        isRoll = false;
        timeMagnet = 0f;
        TimeDoubleGold = 0f;
        TimeDoubleScore = 0f;
        TimeSprint = 0f;
        TimeInvincible = 0f;
        timeTouch = 0f;
        TimeFly = 0f;
        magnet.SetActive(false);
        magnetCollision.SetActive(false);
        doubleEffect.SetActive(false);
        CancelTouch();
    }

    /// <summary>
    /// Maps x to the nearest lane using boundaries at ±0.9, halfway between the lane centres at 0
    /// and ±1.8; for example x = 1.2 gives Right and x = -0.5 gives Middle.
    /// </summary>
    private Position PlayerPositionOnDead()
    {
        float positionX = transform.position.x;
        if (positionX >= -0.9f && positionX <= 0.9f)
        {
            return Position.Middle;
        }
        else if (positionX > 0.9f)
        {
            return Position.Right;
        }
        else if (positionX < -0.9f)
        {
            return Position.Left;
        }
        // Reached only when x fails every comparison, such as a NaN position.
        return Position.Middle;
    }

    /// <summary>
    /// Resumes the run loop after it has ended: the player is dropped back to y = 0, set to Run,
    /// and the touch count cleared.
    /// </summary>
    public void UpdatePlayerAction()
    {
        transform.position = new Vector3(transform.position.x, 0.0f, transform.position.z);
        ChangePlayerStatus(AniStatus.Run);
        touchTimes = 0;
        StartCoroutine(UpdateAction());
    }

    // 玩家行动
    private IEnumerator UpdateAction()
    {
        // Runs once per frame until GameManager reports the game stopped or no lives left; the
        // order input, lane, forward move keeps each frame's directInput visible to both CheckLane
        // and MoveForward.
        while (GameManager.Instance.isPlaying && GameManager.Instance.life > 0)
        {
            if (TimeDoor > 0)
            {
                // TimeDoor can end slightly below zero, because it is decremented by a whole
                // frame's time while still positive.
                TimeDoor -= Time.deltaTime;
            }
            TouchInput();
            CheckLane();
            MoveForward();
            yield return null;
        }

        // Dead status is set only when lives are gone; a stop for any other reason leaves the
        // current animation.
        OnPlayerDead();
        GameManager.Instance.StopItemCoroutine();
        if (GameManager.Instance.life <= 0)
        {
            ChangePlayerStatus(AniStatus.Dead);
        }
    }

    public void StartMoveBack()
    {
        StartCoroutine(MoveBack());
    }

    /// <summary>
    /// Eases the player 0.7 back and 0.1 up, moving 2·deltaTime of the remaining gap each frame,
    /// and stops once z is within 0.05 of the target.
    /// </summary>
    private IEnumerator MoveBack()
    {
        float tempZ = transform.position.z - 0.7f;
        float tempY = transform.position.y + 0.1f;

        while (transform.position.z - tempZ > 0.05f)
        {
            transform.position = Vector3.Lerp(transform.position,
                                                new Vector3(transform.position.x, tempY, tempZ),
                                                5 * 0.4f * Time.deltaTime);
            yield return 0;
        }
    }

    // 角色前进
    private void MoveForward()
    { 
        // Forward speed is read from GameManager every frame, so a change made by Sprint takes
        // effect on the next frame.
        speedMove = GameManager.Instance.speed;
        if (characterController.isGrounded)
        {
            // Landing resets all velocity, so upward speed starts from zero on every grounded
            // jump.
            moveDir = Vector3.zero;
            if (directInput == DirectionInput.Up)
            {
                Jump();
                // 角色跳跃到空中是否可以进行第二次跳跃
                if (timeJump > 0)
                {
                    jumpSecond = true;
                }
            }
        }
        else
        {
            if (directInput == DirectionInput.Down && TimeFly <= 0)// 角色飞行状态不需要快速落地
            {
                QuickGround();
            }
            if (directInput == DirectionInput.Up && jumpSecond)
            {
                JumpSecond();
                jumpSecond = false;
            }
        }
        // z is cleared before the forward speed is added, so forward motion never builds up across
        // frames while y does.
        moveDir.z = 0;
        moveDir += transform.TransformDirection(Vector3.forward * speedMove);
        if (TimeFly <= 0)
        {
            // Gravity lowers vertical velocity by 20 per second; after a jump of 8 at 60 fps it
            // falls about 0.33 per frame, reaching zero after roughly 0.4 s.
            moveDir.y -= gravity * Time.deltaTime;// 角色受重力作用
        }
        else
        {
            // While flying, vertical velocity is held at zero and height comes only from the
            // translations in CancelFly.
            moveDir.y = 0;
        }
        characterController.Move(moveDir * Time.deltaTime);
    }

    // 快速落地
    private void QuickGround()
    {
        // Subtracts three jumps' worth (24) at once to slam the player down from the air.
        moveDir.y -= jumpValue * 3;
    }

    // 跳跃状态
    private void Jump()
    {
        GameManager.Instance.PlaySound(AudioID.Slide);
        ChangePlayerStatus(AniStatus.JumpUp);
        moveDir.y += jumpValue;
    }

    // 二段跳
    private void JumpSecond()
    {
        ChangePlayerStatus(AniStatus.Roll);
        // The air jump adds 8 × 1.15 = 9.2 to the current vertical velocity, whatever it is at
        // that moment.
        moveDir.y += jumpValue * 1.15f;
    }

    // 角色在轨道上左右移动
    private void CheckLane()
    {
        // A command moves the target lane only one step; the jump animation plays only on the
        // ground, while the lane still changes in the air.
        if (positionStand == Position.Middle) // 站在中间位置
        {
            if (directInput == DirectionInput.Right) // 向右移动
            {
                if (characterController.isGrounded)
                {
                    ChangePlayerStatus(AniStatus.JumpRight);
                }
                positionStand = Position.Right;
                GameManager.Instance.PlaySound(AudioID.Slide);
            }
            else if (directInput == DirectionInput.Left) // 向左移动
            {
                if (characterController.isGrounded)
                {
                    ChangePlayerStatus(AniStatus.JumpLeft);
                }
                positionStand = Position.Left;
                GameManager.Instance.PlaySound(AudioID.Slide);
            }

            // Moves 15·deltaTime of the gap toward the lane centre each frame, about a quarter of
            // the gap per frame at 60 fps.
            transform.position = Vector3.Lerp(transform.position, new Vector3(0f, transform.position.y, transform.position.z), 15f * Time.deltaTime);
        }
        else if (positionStand == Position.Left)
        {
            if (directInput == DirectionInput.Right)
            {
                if (characterController.isGrounded)
                {
                    ChangePlayerStatus(AniStatus.JumpRight);
                }
                positionStand = Position.Middle;
                GameManager.Instance.PlaySound(AudioID.Slide);
            }
            transform.position = Vector3.Lerp(transform.position, new Vector3(-1.8f, transform.position.y, transform.position.z), 15 * Time.deltaTime);
        }
        else if (positionStand == Position.Right)
        {
            if (directInput == DirectionInput.Left)
            {
                if (characterController.isGrounded)
                {
                    ChangePlayerStatus(AniStatus.JumpLeft);
                }
                positionStand = Position.Middle;
                GameManager.Instance.PlaySound(AudioID.Slide);
            }

            transform.position = Vector3.Lerp(transform.position, new Vector3(1.8f, transform.position.y, transform.position.z), 15 * Time.deltaTime);
        }

        // Down rolls on the ground or in the air, except while flying; in the air MoveForward also
        // applies a quick landing on the same frame.
        if (directInput == DirectionInput.Down && TimeFly <= 0)
        {
            RollState();
        }
    }

    // 翻滚状态
    private void RollState()
    {
        // Forced so the status is written to the Animator again on every roll.
        ChangePlayerStatus(AniStatus.Roll, true);
        GameManager.Instance.PlaySound(AudioID.Slide);
    }

    // 键盘输入
    private void KeyInput()
    {
        if (Input.anyKeyDown)
        {
            activeInput = true;
        }
        if (activeInput)
        {
            if (Input.GetKey(KeyCode.LeftArrow))
            {
                directInput = DirectionInput.Left;
                activeInput = false;
            }
            else if (Input.GetKey(KeyCode.RightArrow))
            {
                directInput = DirectionInput.Right;
                activeInput = false;
            }
            else if (Input.GetKey(KeyCode.UpArrow))
            {
                directInput = DirectionInput.Up;
                activeInput = false;
            }
            else if (Input.GetKey(KeyCode.DownArrow))
            {
                directInput = DirectionInput.Down;
                activeInput = false;
            }
            else if (Input.GetKey(KeyCode.Alpha1))
            {
                UIFade.FadeIn(1f, () =>
                {
                    GameManager.Instance.SwitchTrackTheme((int)Theme.City);
                    UIFade.FadeOut(1f, null);
                });
            }
            else if (Input.GetKey(KeyCode.Alpha2))
            {
                UIFade.FadeIn(1f, () =>
                {
                    GameManager.Instance.SwitchTrackTheme((int)Theme.Park);
                    UIFade.FadeOut(1f, null);
                });
            }
        }
        else
        {
            directInput = DirectionInput.Null;
        }
    }

    // 触屏输入
    private void TouchInput()
    {
        // Before the player passes z = 0, this returns before clearing directInput, so no new
        // command is read.
        if (transform.position.z <= 0)
        {
            return;
        }
        directInput = DirectionInput.Null;
        if (Input.touchCount > 0)
        {
            // Only the first touch is tracked; further fingers are ignored.
            Touch touch = Input.GetTouch(0);
            switch (touch.phase)
            {
                case TouchPhase.Began:
                    {
                        activeInput = true;
                        startPos = touch.position;
                    }
                    break;
                case TouchPhase.Moved:
                    {
                        direction = touch.position - startPos;
                        // A drag yields a direction as soon as it reaches 100 pixels from where it
                        // began, without waiting for the finger to lift.
                        if (activeInput && direction.magnitude >= moveThreshold)
                        {
                            activeInput = false;
                            DirectionAngleInput();
                        }
                    }
                    break;
                case TouchPhase.Ended:
                    {
                        // A touch that never reached the threshold is still read as a direction
                        // when it lifts, so even a short flick or tap is turned into a command.
                        if (activeInput)
                        {
                            activeInput = false;
                            direction = touch.position - startPos;
                            DirectionAngleInput();
                        }
                    }
                    break;
                default:
                    break;
            }
        }
    }

    // 通过角度计算角色输入方向
    private void DirectionAngleInput()
    {
        // Splits the angle from CommonTool.GetAngle into four sectors of 90 degrees; an angle
        // outside 0 to 360 leaves directInput at the Null set by TouchInput.
        float angle = CommonTool.GetAngle(direction);
        if (angle >= 0f && angle <= 45f) // 右
        {
            directInput = DirectionInput.Right;
        }
        else if (angle > 45f && angle < 135f) // 上
        {
            directInput = DirectionInput.Up;
        }
        else if (angle >= 135f && angle <= 225f) // 左
        {
            directInput = DirectionInput.Left;
        }
        else if (angle > 225f && angle < 315f) // 下
        {
            directInput = DirectionInput.Down;
        }
        else if (angle >= 315f && angle < 360f) // 右
        {
            directInput = DirectionInput.Right;
        }
    }

    /// <summary>
    /// 角色加速
    /// </summary>
    /// <param name="speed">加速到达的速度</param>
    /// <param name="time">加速时间</param>
    public void Sprint(float speed, float time)
    {
        // A new sprint while one is running only restarts the timer, so the speed set by the first
        // sprint is kept.
        if (TimeSprint > 0)
        {
            TimeSprint = time;
        }
        else
        {
            TimeSprint = time;
            GameManager.Instance.speed = speed;
            StartCoroutine(CancelSprint());
        }
    }

    // 取消角色加速
    private IEnumerator CancelSprint()
    {
        // Counts TimeSprint down by frame time; a refresh from Sprint keeps this loop running
        // longer.
        while (TimeSprint > 0)
        {
            TimeSprint -= 1.0f * Time.deltaTime;
            yield return 0;
        }
    }
    
    public void InvincibleForDistance(float distance)
    {
        // Example: picked up at distance 500 with distance 100, invincibility lasts until
        // GameManager.distance reaches 600.
        totalDistanceInvincible = GameManager.Instance.distance + distance;
        invincibleEffect.gameObject.SetActive(true);
        invincibleEffect.StartInvincible();
        StartCoroutine(CancelInvincibleForDistance());
    }

    private IEnumerator CancelInvincibleForDistance()
    {
        // The do-while computes the remaining distance at least once, so IsDistanceInvincible
        // turns true before the first yield.
        do
        {
            distanceInvincible = totalDistanceInvincible - GameManager.Instance.distance;
            yield return null;
        }
        while (distanceInvincible > 0);
        invincibleEffect.gameObject.SetActive(false);
    }

    /// <summary>
    /// 无敌时间
    /// </summary>
    /// <param name="time"></param>
    public void InvincibleForTime(float time)
    {
        if (TimeInvincible > 0)
        {
            TimeInvincible = time;
        }
        else
        {
            TimeInvincible = time;
            // Time and distance invincibility share one effect object, so it is only restarted
            // when distance invincibility is not already showing it.
            if (!IsDistanceInvincible)
            {
                invincibleEffect.gameObject.SetActive(true);
                invincibleEffect.StartInvincible();
            }
            // Started by name so StopInvincible can stop it with StopCoroutine by the same name.
            StartCoroutine("CancelInvincibleForTime");
        }
    }

    private IEnumerator CancelInvincibleForTime()
    {
        while (TimeInvincible > 0)
        {
            yield return 0;
            TimeInvincible -= 1.0f * Time.deltaTime;
        }
        // The effect stays visible if distance invincibility is still running.
        if (!IsDistanceInvincible)
        {
            invincibleEffect.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Ends timed invincibility at once and hides the shared effect, whether or not distance
    /// invincibility is running.
    /// </summary>
    public void StopInvincible()
    {
        StopCoroutine("CancelInvincibleForTime");
        TimeInvincible = 0f;
        invincibleEffect.gameObject.SetActive(false);
    }


    /// <summary>
    /// 飞行时间
    /// </summary>
    /// <param name="time"></param>
    public void Fly(float time)
    {
        // Passes the player's z and 25 to GameManager.ClearObstacle when takeoff begins.
        GameManager.Instance.ClearObstacle(transform.position.z, 25f);
        // Stops any running flight countdown by name before restarting it, so only one CancelFly
        // runs and a new flight restarts the rise.
        StopCoroutine("CancelFly");
        TimeFly = time;
        moveDir.y = 0;
        GameManager.Instance.ShowHighGold(true);
        StartCoroutine("CancelFly");
        ChangePlayerStatus(AniStatus.FlyStart);
        if (cloudAnimator)
        {
            Destroy(cloudAnimator.gameObject);
        }
        // Replaces any previous cloud with a fresh instance of the Resources prefab Pattern/Cloud,
        // parented to the player.
        GameObject instanceCloud = Instantiate(Resources.Load("Pattern/Cloud"), transform) as GameObject;
        cloudAnimator = instanceCloud.GetComponent<Animator>();   
        isFly = true;
    }

    private IEnumerator CancelFly()
    {
        // The first second of flight rises at riseSpeed while localPosition.y is at most 5; the
        // last second sinks at the same speed. For example, a 5 s flight rises about 5 units by 1
        // s, holds, and descends from 4 s to 5 s.
        float riseTime = 0f;
        bool clearObstacle = true;
        while (TimeFly > 0)
        {
            TimeFly -= 1.0f * Time.deltaTime;
            if (riseTime < 1f)
            {
                riseTime += 1f * Time.deltaTime;
                if (transform.localPosition.y <= 5f)
                {
                    transform.Translate(Vector3.up * riseSpeed * Time.deltaTime);
                }
            }
            // ClearObstacle is called once more as the descent begins, guarded by clearObstacle.
            if (TimeFly <= 1)
            {
                if (clearObstacle)
                {
                    clearObstacle = false;
                    GameManager.Instance.ClearObstacle(transform.position.z, 25f);
                }
                transform.Translate(Vector3.up * -riseSpeed * Time.deltaTime);
            }
            yield return 0;
        }
        ChangePlayerStatus(AniStatus.FlyEnd);
        // The cloud instance stays in place after flight with its FlyEnd flag set; the next Fly
        // call or OnReset destroys it.
        cloudAnimator.SetBool("FlyEnd", true);
        GameManager.Instance.ShowHighGold(false);
        isFly = false;
    }

    /// <summary>
    /// 磁铁
    /// </summary>
    /// <param name="time"></param>
    public void Magnet(float time)
    {
        // A repeat pickup only refreshes the timer, because the running CancelMagnet reads
        // timeMagnet on every frame.
        if (timeMagnet > 0)
        {
            timeMagnet = time;
        }
        else
        {
            magnet.SetActive(true);
            magnetCollision.SetActive(true);
            timeMagnet = time;
            StartCoroutine(CancelMagnet());
        }

    }

    private IEnumerator CancelMagnet()
    {
        while (timeMagnet > 0)
        {
            timeMagnet -= 1.0f * Time.deltaTime;
            yield return 0;
        }
        magnet.SetActive(false);
        magnetCollision.SetActive(false);
    }

    // 二段跳
    public void JumpDouble(float time)
    {
        // Sets how long grounded jumps keep arming an air jump; the jump handling in MoveForward
        // reads timeJump.
        if (timeJump > 0)
        {
            timeJump = time;
        }
        else
        {
            timeJump = time;
            StartCoroutine(CancelJumpDouble());
        }
    }

    private IEnumerator CancelJumpDouble()
    {
        while (timeJump > 0)
        {
            timeJump -= 1.0f * Time.deltaTime;
            yield return 0;
        }
    }

    // 双倍金币
    public void DoubleGold(float time)
    {
        if (TimeDoubleGold > 0)
        {
            TimeDoubleGold = time;
        }
        else
        {
            TimeDoubleGold = time;
            doubleEffect.gameObject.SetActive(true);
            GameManager.Instance.SwitchGoldStatus(true);
            StartCoroutine(CancelDoubleGold());
        }
    }

    private IEnumerator CancelDoubleGold()
    {
        while (TimeDoubleGold > 0)
        {
            TimeDoubleGold -= 1.0f * Time.deltaTime;
            yield return 0;
        }
        // The double effect is shared with double score, so it stays on while that timer still
        // runs.
        doubleEffect.gameObject.SetActive(TimeDoubleScore > 0);
        GameManager.Instance.SwitchGoldStatus(false);
    }

    // 双倍分数
    public void DoubleScore(float time)
    {
        if (TimeDoubleScore > 0)
        {
            TimeDoubleScore = time;
        }
        else
        {
            TimeDoubleScore = time;
            doubleEffect.gameObject.SetActive(true);
            GameManager.Instance.SwitchScoreStatus(true);
            StartCoroutine(CancelDoubleScore());
        }
    }

    private IEnumerator CancelDoubleScore()
    {
        while (TimeDoubleScore > 0)
        {
            TimeDoubleScore -= 1.0f * Time.deltaTime;
            yield return 0;
        }
        // The double effect is shared with double gold, so it stays on while that timer still
        // runs.
        doubleEffect.gameObject.SetActive(TimeDoubleGold > 0);
        GameManager.Instance.SwitchScoreStatus(false);
    }


    /// <summary>
    /// 改变角色状态
    /// </summary>
    /// <param name="status">状态</param>
    public void ChangePlayerStatus(AniStatus status, bool isForce = false)
    {
        // An unchanged status is skipped unless forced, so repeated calls from the per-frame input
        // handling do not rewrite the Animator.
        if (!playerStatus.Equals(status) || isForce)
        {
            playerStatus = status;
            animator.SetInteger(aniStatus_Hash, (int)status);
        }
    }

    /// <summary>
    /// 撞击
    /// </summary>
    /// <param name="time">撞击时间</param>
    public void Touch(float time, string name)
    {
        // A hit on the collider named RightCollider steps the lane enum up by one, and any other
        // name steps it down; both are clamped at Right and Left.
        if (name == "RightCollider")
        {
            ChangePlayerStatus(AniStatus.TouchRight);
            positionStand += 1;
            if (positionStand > Position.Right)
            {
                positionStand = Position.Right;
            }
        }
        else
        {
            ChangePlayerStatus(AniStatus.TouchLeft);
            positionStand -= 1;
            if (positionStand < Position.Left)
            {
                positionStand = Position.Left;
            }
        }
        GameManager.Instance.PlaySound(AudioID.Slide);
        dizzyEffect.gameObject.SetActive(true);
        dizzyEffect.StartDizzy(time);
        // Started by name so CancelTouch can stop it; when the timer expires, touchTimes drops by
        // one, never below zero.
        timeTouch = time;
        StartCoroutine("RetrieveTouchTimes");
    }

    private IEnumerator RetrieveTouchTimes()
    {
        while (timeTouch > 0)
        {
            timeTouch -= 1.0f * Time.deltaTime;
            yield return 0;
        }
        touchTimes--;
        if (touchTimes < 0)
        {
            touchTimes = 0;
        }
    }

    /// <summary>
    /// Hides the dizzy effect and stops the touch-count countdown, leaving touchTimes as it is.
    /// </summary>
    public void CancelTouch()
    {
        dizzyEffect.gameObject.SetActive(false);
        StopCoroutine("RetrieveTouchTimes");
    }

    public void StartMoveHorizontal(string name)
    {
        StartCoroutine(MoveHorizontal(name));
    }

    private IEnumerator MoveHorizontal(string name)
    {
        // The target is one unit right for RightCollider and one unit left otherwise; the loop
        // eases toward it at 2·deltaTime of the gap per frame until within 0.05.
        float tempX = name == "RightCollider" ? transform.position.x + 1.0f : transform.position.x - 1.0f;

        while (Mathf.Abs(transform.position.x - tempX) > 0.05f)
        {
            transform.position = Vector3.Lerp(transform.position,
                                                new Vector3(tempX, transform.position.y, transform.position.z),
                                                5 * 0.4f * Time.deltaTime);
            yield return 0;
        }
    }

    private void OnMouseUpAsButton()
    {
        // A click on the player opens the fitting room only from the main frame and when not
        // masked; from the grow-up frame it raises onPlayerClicked instead.
        if (GameManager.Instance.IsWrapperActive(GuiFrameID.MainFrameWrapper) && !IsMouseButtonMask)
        {
            GameManager.Instance.MainCamera.enabled = false;
            GameManager.Instance.SwitchWrapper(GuiFrameID.FittingRoomFrameWrapper);
        }
        else if (GameManager.Instance.IsWrapperActive(GuiFrameID.GrowUpFrameWrapper))
        {
            GameManager.Instance.onPlayerClicked?.Invoke();
        }
    }

    public void PlayAnimation(string name)
    {
        // Plays the named state on layer 0, starting 0.05 seconds into it.
        animator.PlayInFixedTime(name, 0, 0.05f);
    }
}
