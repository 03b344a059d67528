/*
 * Runs one runner through a race stepped by frame number, and records or replays its inputs. While
 * racing, Update turns the player's keys and swipes into entries in the record, each keyed to the
 * next frame. UpdateFrame is called with the race frame number. It looks up that frame's entry and
 * applies it as a lane change, jump, roll or sprint, then moves the body. A runner that isn't the
 * player acts only on a record loaded through LoadData, so replays depend on frame numbers, not
 * wall time. RaceReady, RaceStart, and then RaceFinish or RaceEnd set the state that gates all of
 * this.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityExtensions;

public class RacePlayer : MonoBehaviour
{
    /// <summary>
    /// Holds the role name, the list of inputs keyed by frame, and the finish time. It is saved and
    /// loaded as JSON, and its list is the only source of inputs UpdateFrame applies.
    /// </summary>
    RaceRecord record = new RaceRecord();

    /// <summary>
    /// Where the per-frame input search starts, so entries already matched are not scanned again.
    /// </summary>
    int currentInputIndex = 0;
    float sprintEnergyValue = 0;//当前冲刺体力
    public Text textName;
    public bool isPlayer { get; set; }

    public RaceState raceState { get; set; }

    public int raceTime { get; private set; }

    /// <summary>
    /// Energy set aside during a sprint. When the sprint runs out, MoveForward copies it back into
    /// sprintEnergy and then zeroes it.
    /// </summary>
    float _tempSprintEnergy = 0.0f;

    /// <summary>
    /// Seconds left of the one-second touch window that HitObstacle starts. When it runs out,
    /// MoveForward resets touchTimes to 0.
    /// </summary>
    float timeTouch;

    public bool isSprint { get; set; }

    RaceSetting setting
    {
        // Read through the RaceController singleton on every access, so that instance must exist
        // before any speed or energy math runs.
        get
        {
            return RaceController.Instance.setting;
        }
    }

    //当前冲刺体力
    public float sprintEnergy
    {
        get
        {
            return sprintEnergyValue;
        }
        set
        {
            var old = sprintEnergyValue;
            sprintEnergyValue = value;
            // Only the upper end is clamped: setting 7 with a max of 5 stores 5, and values below
            // zero pass through. The change event fires only for the player, with the old value
            // and the clamped new value.
            if (sprintEnergyValue > setting.sprintEnergyMax)
            {
                sprintEnergyValue = setting.sprintEnergyMax;
            }

            if (isPlayer && RaceController.Instance.OnEnergyChanged != null)
            {
                RaceController.Instance.OnEnergyChanged(old, sprintEnergyValue);
            }
        }
    }
    //当前剩余体力(保存用于冲刺结束之后继续体力继续使用)
    public float tempSprintEnergy
    {
        get
        {
            return _tempSprintEnergy;
        }
        set
        {
            _tempSprintEnergy = value;
            // Same upper clamp as sprintEnergy, but no event is raised.
            if (_tempSprintEnergy > setting.sprintEnergyMax)
            {
                _tempSprintEnergy = setting.sprintEnergyMax;
            }
        }
    }

    public bool isRoll { get; set; }
    public int touchTimes { get; set; }
    public AniStatus playerStatus { get; private set; }

    public SpeedState currentSpeedState { get; private set; }


    /// <summary>
    /// The order matters. The recorded input is applied first, CheckLane turns it into a lane move
    /// or a roll, and MoveForward uses it for a jump or a fast drop before moving.
    /// </summary>
    public void UpdateFrame(int frame)
    {
        if (raceState != RaceState.Racing)
            return;

        currentFrame = frame;
        // The search runs from the last matched entry onward, and if two entries share a frame
        // only the first is applied. A frame with no entry clears directInput, so an earlier
        // direction is not repeated.
        var findIndex = record.inputs.FindIndex(currentInputIndex, i => i.frame == frame);
        if (findIndex >= 0)
        {
            currentInputIndex = findIndex;
            var input = record.inputs[currentInputIndex];
            VirtualInput(input.input);
        }
        else
        {
            directInput = DirectionInput.Null;
        }
        CheckLane();

        MoveForward();

    }

    /// <summary>
    /// Entering the same state again only restarts its timer: SpeedUp(2) during a boost resets it
    /// to 2 seconds rather than adding. The speed-up effect is shown only on entering SpeedUp and
    /// is hidden for any other state. Normal zeroes the timer.
    /// </summary>
    void ChangeSpeedState(SpeedState speedState, float time = 0.0f)
    {
        var old = currentSpeedState;
        currentSpeedState = speedState;

        bool isSameState = old == speedState;

        if (speedState == SpeedState.SlowDown)
        {
            speedUpEffect.SetActive(false);

            if (isSameState)
            {
                //刷新时间
                currentSpeedStateTime = time;
            }
            else
            {
                currentSpeedStateTime = time;
            }
        }
        else if (speedState == SpeedState.SpeedUp)
        {
            if (isSameState)
            {
                currentSpeedStateTime = time;
            }
            else
            {
                currentSpeedStateTime = time;
                speedUpEffect.SetActive(true);
            }
        }
        else
        {
            speedUpEffect.SetActive(false);
            currentSpeedStateTime = 0;
        }
    }

    public void SlowDown(float time)
    {
        ChangeSpeedState(SpeedState.SlowDown, time);
    }

    public void SpeedUp(float time)
    {
        ChangeSpeedState(SpeedState.SpeedUp, time);
    }
    public void SpeedNormal()
    {
        ChangeSpeedState(SpeedState.Normal);
    }
    /// <summary>
    /// Fills energy to the maximum. MoveForward then burns one unit per second of frame time at
    /// sprintSpeed, so a max of 5 gives a 5-second sprint.
    /// </summary>
    public void Sprint()
    {
        //加速并播放特效
        isSprint = true;
        sprintEnergy = setting.sprintEnergyMax;
        sprintEffect.SetActive(true);
    }

    //碰到障碍物或者触碰到边线
    public void HitObstacle(string name)
    {
        // Any hit slows the runner for one second and shows the dizzy effect. Only the two edge
        // colliders count a touch, start the touch timer and shift positionStand one step
        // (RightCollider raises it, LeftCollider lowers it), clamped at the outer lanes.
        var time = 1.0f;
        SlowDown(time);
        if (name == "RightCollider")
        {
            touchTimes++;
            timeTouch = time;
            ChangePlayerStatus(AniStatus.TouchRight);
            positionStand++;
            if (positionStand > Position.Right)
            {
                positionStand = Position.Right;
            }
        }
        else if (name == "LeftCollider")
        {
            touchTimes++;
            timeTouch = time;
            ChangePlayerStatus(AniStatus.TouchLeft);
            positionStand--;
            if (positionStand < Position.Left)
            {
                positionStand = Position.Left;
            }
        }

        dizzyEffect.gameObject.SetActive(true);
        dizzyEffect.StartDizzy(time);
    }

    /// <summary>
    /// Ratio to standard speed. With defaults a sprint gives 12 / 8 = 1.5, and a slowdown gives 6 /
    /// 8 = 0.75.
    /// </summary>
    public float GetSpeedFactor()
    {
        return moveSpeed / setting.standardSpeed;
    }

    /// <summary>
    /// Writes the animator's integer only when the status changes, unless forced. Forcing replays a
    /// state, such as Roll, that is already current.
    /// </summary>
    public void ChangePlayerStatus(AniStatus status, bool isForce = false)
    {
        if (!playerStatus.Equals(status) || isForce)
        {
            playerStatus = status;
            animator.SetInteger("AniStatus", (int)status);
        }

    }


    /// <summary>
    /// Direction for the current frame. UpdateFrame sets it from the record, and CheckLane clears
    /// it once a lane change is taken.
    /// </summary>
    [SerializeField]
    DirectionInput directInput;

    float moveSpeed;

    /// <summary>
    /// Kept between frames so vertical speed builds up under gravity while airborne. z is reset
    /// every frame so forward speed does not pile up.
    /// </summary>
    Vector3 moveDir;
    //移动方向
    Animator animator;

    CharacterController characterController;

    protected void Awake()
    {
        animator = GetComponent<Animator>();
        characterController = GetComponent<CharacterController>();
    }

    /// <summary>
    /// Lane the runner eases toward. CheckLane maps Left, Middle and Right to x = -1.5, 0 and 1.5.
    /// </summary>
    [SerializeField]
    Position positionStand;

    /// <summary>
    /// Only colliders tagged Item are handled, and the item applies its own effect to this runner.
    /// </summary>
    protected void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Item")
        {
            var item = other.GetComponent<Item>();
            if (item)
            {
                item.RaceItemGet(this);
            }
            else
            {
                Debug.Log("not found item:" + other.name);
            }
        }
    }


    /// <summary>
    /// Puts the runner at the origin, in the middle lane, at standard speed. The forced status
    /// makes the animator leave any state from an earlier race.
    /// </summary>
    public void RaceReady()
    {
        raceState = RaceState.Ready;
        transform.position = new Vector3(0.0f, 0.0f, 0);
        transform.eulerAngles = Vector3.zero;
        positionStand = Position.Middle;
        directInput = DirectionInput.Null;
        moveSpeed = setting.standardSpeed;

        ChangePlayerStatus(AniStatus.RaceReady, true);
        PlayAnimation("RaceReady");
    }

    public void RaceStart()
    {
        raceState = RaceState.Racing;
        SpeedNormal();
        ChangePlayerStatus(AniStatus.Run, true);
        PlayAnimation("Run0");
    }

    /// <summary>
    /// The finish time is the frame reached. It is stored in the record so SaveData carries it.
    /// </summary>
    public void RaceFinish()
    {
        raceTime = currentFrame;
        record.time = raceTime;
        raceState = RaceState.Finish;
        ChangePlayerStatus(AniStatus.RaceFinish, true);
        PlayAnimation("RaceFinish");
        speedUpEffect.SetActive(false);
        sprintEffect.SetActive(false);
        if (isPlayer)
        {
            SprintLine.Hide();
        }
    }

    //跑到终点之后快速跑过去
    public void RaceEnd()
    {
        // For a runner not yet finished, estimates the frames still needed at standard speed. With
        // posEnd 100, z 84, standardSpeed 8 and frameInterval 0.02, this gives 16 / 0.16 = 100
        // frames, added to currentFrame. The int cast drops any fraction. A runner already
        // finished keeps its time.
        if (raceState != RaceState.Finish)
        {
            //计算还需要跑的帧数
            var remainFrame = (int)((RaceController.Instance.posEnd - transform.position.z) / (setting.standardSpeed * RaceController.Instance.frameInterval));
            Debug.Log("remain Time" + remainFrame);
            raceTime = currentFrame + remainFrame;
            record.time = raceTime;
            raceState = RaceState.Finish;
            ChangePlayerStatus(AniStatus.RaceFinish, true);
            PlayAnimation("RaceFinish");
            speedUpEffect.SetActive(false);
            sprintEffect.SetActive(false);
        }
    }

    /// <summary>
    /// On bad JSON the earlier record is kept and a warning is logged.
    /// </summary>
    public void LoadData(string data)
    {
        try
        {
            record = JsonUtility.FromJson<RaceRecord>(data);
        }
        catch (System.Exception e)
        {
            Debug.LogWarning("parse player record data fail");
        }
    }

    public string SaveData()
    {
        return JsonUtility.ToJson(record);
    }

    public void PlayAnimation(string name, float time = 0f)
    {
        animator.CrossFade(name, time);
    }

    /// <summary>
    /// Steps once per rendered frame but counts down by frameInterval, so its length follows race
    /// frames, not real seconds.
    /// </summary>
    IEnumerator FinishContinueRun(float seconds)
    {
        while (seconds > 0)
        {
            yield return null;
            MoveForward();
            seconds -= RaceController.Instance.frameInterval;
        }
    }

    [SerializeField]
    DizzyEffect dizzyEffect;

    [SerializeField]
    GameObject sprintEffect;

    [SerializeField]
    GameObject speedUpEffect;


    /// <summary>
    /// Sounds play only for the player's runner.
    /// </summary>
    void PlaySound(AudioID id)
    {
        if (isPlayer)
        {
            GameManager.Instance.PlaySound(id);
        }
    }
    /// <summary>
    /// One input moves the runner at most one lane: either way from Middle, only right from Left,
    /// only left from Right. A push outward from an edge lane is ignored and leaves directInput
    /// set. A lane move that is taken clears directInput so it fires once.
    /// </summary>
    void CheckLane()
    {
        if (positionStand == Position.Middle)
        {
            if (directInput == DirectionInput.Right)
            {
                positionStand = Position.Right;
                directInput = DirectionInput.Null;
                ChangePlayerStatus(AniStatus.JumpRight);
                PlaySound(AudioID.Slide);
            }
            else if (directInput == DirectionInput.Left)
            {
                positionStand = Position.Left;
                directInput = DirectionInput.Null;
                ChangePlayerStatus(AniStatus.JumpLeft);
                PlaySound(AudioID.Slide);
            }
        }
        else if (positionStand == Position.Left)
        {
            if (directInput == DirectionInput.Right)
            {
                //向右
                positionStand = Position.Middle;
                directInput = DirectionInput.Null;
                ChangePlayerStatus(AniStatus.JumpRight);
                PlaySound(AudioID.Slide);
            }
        }
        else if (positionStand == Position.Right)
        {
            if (directInput == DirectionInput.Left)
            {
                //向左
                positionStand = Position.Middle;
                directInput = DirectionInput.Null;

                ChangePlayerStatus(AniStatus.JumpLeft);
                PlaySound(AudioID.Slide);
            }
        }

        Vector3 pos = transform.position;
        if (positionStand == Position.Left)
        {
            pos.x = -1.5f;
        }
        else if (positionStand == Position.Middle)
        {
            pos.x = 0.0f;
        }
        else if (positionStand == Position.Right)
        {
            pos.x = 1.5f;
        }
        // Eases toward the lane rather than snapping. Each frame covers 15 × frameInterval of the
        // gap, which is 0.3 at 0.02, so a 1.5 gap shrinks to 1.05 and then 0.735.
        transform.position = Vector3.Lerp(transform.position, pos, 15.0f * RaceController.Instance.frameInterval);

        // Forced so the roll restarts even while already rolling.
        if (directInput == DirectionInput.Down)
        {
            ChangePlayerStatus(AniStatus.Roll, true);
            PlaySound(AudioID.Slide);
        }
    }

    /// <summary>
    /// Builds the speed fresh each frame in layers: standardSpeed, replaced by sprintSpeed while
    /// sprinting, then plus the timed boost or slowdown. With defaults, a sprint under slowdown
    /// runs at 12 - 2 = 10.
    /// </summary>
    void MoveForward()
    {
        float deltaTime = RaceController.Instance.frameInterval;

        //计算速度
        moveSpeed = setting.standardSpeed;

        if (timeTouch > 0)
        {
            timeTouch -= deltaTime;
            if (timeTouch <= 0)
            {
                timeTouch = 0;
                touchTimes = 0;
            }
        }

        if (isSprint && sprintEnergy > 0)
        {
            moveSpeed = setting.sprintSpeed;

            sprintEnergy -= deltaTime;
            // When energy runs out, the saved tempSprintEnergy is restored and cleared, and
            // OnEnergyReset is raised for the player only.
            if (sprintEnergy <= 0)
            {
                //冲刺结束
                isSprint = false;
                sprintEnergy = tempSprintEnergy;
                tempSprintEnergy = 0;
                if (isPlayer && RaceController.Instance.OnEnergyReset != null)
                {
                    RaceController.Instance.OnEnergyReset(sprintEnergy);
                }
                sprintEffect.SetActive(false);

            }
        }

        // The timer is reduced before it is checked. SlowDown(1) at a frameInterval of 0.02
        // therefore slows about 49 frames, and then SpeedNormal ends it.
        if (currentSpeedState == SpeedState.SpeedUp)
        {
            currentSpeedStateTime -= deltaTime;
            if (currentSpeedStateTime > 0)
            {
                moveSpeed += setting.speedUpSpeed;
            }
            else
            {
                //取消加速
                SpeedNormal();
            }
        }
        else if (currentSpeedState == SpeedState.SlowDown)
        {
            currentSpeedStateTime -= deltaTime;
            if (currentSpeedStateTime > 0)
            {
                moveSpeed += setting.slowdownSpeed;
            }
            else
            {
                //取消
                SpeedNormal();
            }
        }

        // On the ground, vertical speed resets and Up starts a jump of jumpValue. In the air, Down
        // adds three times jumpValue downward for a fast drop.
        if (characterController.isGrounded)
        {
            moveDir = Vector3.zero;
            if (directInput == DirectionInput.Up)
            {
                ChangePlayerStatus(AniStatus.JumpUp);
                moveDir.y += setting.jumpValue;
            }
        }
        else
        {
            if (directInput == DirectionInput.Down)
            {
                moveDir.y -= setting.jumpValue * 3;
            }
        }

        moveDir.z = 0;
        moveDir += transform.TransformDirection(Vector3.forward * moveSpeed);
        // Gravity changes the velocity each frame. Move takes a displacement, so the vector is
        // scaled by frameInterval.
        moveDir.y -= setting.gravity * deltaTime;
        characterController.Move(moveDir * deltaTime);
    }

    int currentFrame;

    float currentSpeedStateTime;
    

    /// <summary>
    /// Only the player records input here. Keying it to the next frame lets UpdateFrame apply it on
    /// its next step, the same way a loaded record is applied.
    /// </summary>
    void Update()
    {
        if (raceState == RaceState.Racing && isPlayer)
        {
            HandleInput(currentFrame + 1);
        }
    }

    /// <summary>
    /// Maps the angle to an action: 0–45 and 315–360 give Right, 45–135 Jump, 135–225 Left, and
    /// 225–315 Roll. Anything else logs a warning and falls back to Roll.
    /// </summary>
    VirtualInputType DirectionAngleInput(Vector2 direction)
    {
        var angle = CommonTool.GetAngle(direction);

        if (angle >= 0 && angle <= 45)
        {
            return VirtualInputType.Right;
        }
        else if (angle > 45 && angle < 135)
        {
            return VirtualInputType.Jump;
        }
        else if (angle >= 135 && angle <= 225)
        {
            return VirtualInputType.Left;
        }
        else if (angle > 225 && angle < 315)
        {
            return VirtualInputType.Roll;
        }
        else if (angle >= 315 && angle <= 360)
        {
            return VirtualInputType.Right;
        }
        else
        {
            Debug.LogWarning("input direction fail!");
        }
        return VirtualInputType.Roll;

    }

    /// <summary>
    /// Set when a touch begins and cleared once that touch records an input, so each touch records
    /// at most one action.
    /// </summary>
    bool activeInput = false;
    Vector2 startPos;

    void HandleTouchInput(int frame)
    {
        //起跑前无法转向
        if (transform.position.z <= 0)
        {
            return;
        }
        directInput = DirectionInput.Null;
        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);

            if (touch.phase == TouchPhase.Began)
            {
                activeInput = true;
                startPos = touch.position;
            }
            else if (touch.phase == TouchPhase.Moved)
            {
                var pos = touch.position - startPos;
                // A swipe fires as soon as it travels 100 screen pixels. A shorter one still fires
                // when the finger lifts, using its final direction.
                if (activeInput && pos.magnitude >= 100)
                {
                    //记录输入
                    activeInput = false;
                    RecordInput(frame, DirectionAngleInput(touch.position - startPos));
                }
            }
            else if (touch.phase == TouchPhase.Ended)
            {
                if (activeInput)
                {
                    activeInput = false;
                    RecordInput(frame, DirectionAngleInput(touch.position - startPos));
                }
            }
        }
    }

    void HandleInput(int frame)
    {
        // Keys are checked in a fixed order and only one is recorded per call. Touch is read only
        // when none of these keys went down.
        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            RecordInput(frame, VirtualInputType.Left);
        }
        else if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            RecordInput(frame, VirtualInputType.Right);
        }
        else if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            RecordInput(frame, VirtualInputType.Jump);
        }

        else if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            RecordInput(frame, VirtualInputType.Roll);
        }
        else if (Input.GetKeyDown(KeyCode.Q))
        {
            RecordInput(frame, VirtualInputType.Sprint);
        }
        else
        {
            HandleTouchInput(frame);
        }
    }

    /// <summary>
    /// UpdateFrame only searches forward from the last matched entry, so entries need to arrive in
    /// frame order.
    /// </summary>
    void RecordInput(int frame, VirtualInputType input)
    {
        record.inputs.Add(new RaceInput() { frame = frame, input = input });
    }

    /// <summary>
    /// Keyed to the current frame, unlike Update's next-frame recording.
    /// </summary>
    public void RecordSprint()
    {
        RecordInput(currentFrame, VirtualInputType.Sprint);
    }

    /// <summary>
    /// Sprint starts at once and leaves directInput as it was. Any value not listed clears it.
    /// </summary>
    void VirtualInput(VirtualInputType input)
    {
        if (input == VirtualInputType.Left)
        {
            directInput = DirectionInput.Left;
        }
        else if (input == VirtualInputType.Right)
        {
            directInput = DirectionInput.Right;
        }
        else if (input == VirtualInputType.Jump)
        {
            directInput = DirectionInput.Up;
        }
        else if (input == VirtualInputType.Roll)
        {
            directInput = DirectionInput.Down;
        }
        else if (input == VirtualInputType.Sprint)
        {
            Sprint();
        }
        else
        {
            directInput = DirectionInput.Null;
        }

    }

    public void SetRoleName(string name)
    {
        record.roleName = name;
        textName.text = name;
    }

    public string GetRoleName()
    {
        return record.roleName;
    }

    public void ShowName(bool isShow)
    {
        textName.gameObject.SetActive(isShow);
    }

    public void NameLookAt(Vector3 pos)
    {
        // Turns the label toward the camera position mirrored through the origin.
        textName.transform.LookAt(Camera.main.transform.position * -1);
    }

    List<Material> materials;
    
    /// <summary>
    /// The first call takes each child renderer's material through Renderer.material and caches it,
    /// so later calls and OnDestroy work on those per-renderer copies. Below 1 the alpha is written
    /// and transparent mode is set; 1 or more switches to opaque.
    /// </summary>
    public void SetTransparent(float alpha)
    {
        if (materials == null)
        {
            materials = new List<Material>();
            var renderers = GetComponentsInChildren<Renderer>();
            for (int i = 0; i < renderers.Length; i++)
            {
                materials.Add(renderers[i].material);
            }

        }

        for (int i = 0; i < materials.Count; i++)
        {
            var material = materials[i];
            if (alpha < 1)
            {
                var color = material.color;
                color.a = alpha;
                material.color = color;
                material.RenderingModeTransparent1();
            }
            else
            {
                material.RenderingModeOpaque();
            }
        }

    }

    /// <summary>
    /// Destroys the material copies made by SetTransparent, since Unity does not free them with the
    /// object.
    /// </summary>
    protected void OnDestroy()
    {
        if (materials != null)
        {
            for (int i = 0; i < materials.Count; i++)
            {
                Destroy(materials[i]);
            }
            materials.Clear();
            materials = null;
        }
    }
}
