/*
 * Runs a race in stages. RaceReady raises OnRaceReset and starts a coroutine that builds a random
 * track, spawns the main player and two other racers, moves the camera, counts down, and then
 * calls RaceStart. While racing, Update converts elapsed time into fixed logical frames and passes
 * each frame to every racer. This continues until the main player reports Finish, after which
 * RaceEnd notifies the racers and listeners. The static Instance lets other components such as
 * PingPang read isRacing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Taltelio.Creative;
using LangExtensions;
using DorviRix;

/// <summary>
/// This script handles the overall race operations. It picks a random race track, adds the racers,
/// counts down and steps the race frame by frame until the main player finishes.
/// </summary>
public class RaceController : MonoBehaviour
{
    /// <summary>
    /// Instance is set in Awake and cleared in OnDestroy, so readers must null-check it.
    /// </summary>
    public static RaceController Instance { get; private set; }

    public RaceSetting setting;
    [SerializeField]
    private List<GameObject> raceTemplate;

    public int currentFrame { get; set; }
    public RaceState currentState { get; private set; }

    public System.Action OnRaceReset;
    public System.Action OnRaceReady;
    public System.Action OnRaceStart;
    public System.Action OnRaceEnd;

    public System.Action<float, float> OnEnergyChanged;
    public System.Action<float> OnEnergyReset;
    public System.Action<int> OnCountDown;

    /// <summary>
    /// This is the length in seconds of one logical race frame; racers advance in these steps
    /// regardless of the render rate.
    /// </summary>
    public float frameInterval = 0.01f;

    /// <summary>
    /// Holds time not yet spent as whole frames and carries it over between Update calls.
    /// </summary>
    float dt;


    #region Logic for setup the race

    public bool isRacing { get { return currentState == RaceState.Racing; } }
    public List<RacePlayer> racePlayers { get; private set; }
    public RacePlayer mainPlayer { get; private set; }

    /// <summary>
    /// The main player uses the current role and equipped items. Every other racer gets role 0 or 1
    /// and one random equip id from each of six ranges, for example 101 to 111, since the int upper
    /// bound is exclusive.
    /// </summary>
    public RacePlayer MakeRacePlayer(bool isMainPlayer)
    {
        //player人物信息
        int roleID;
        //综合资产部分
        List<int> equipID = new List<int>();

        if (isMainPlayer) {
            roleID = GameManager.Instance.CurRoleID;
            // If the equipment lookup throws, the main player keeps an empty list and spawns with
            // no equipment.
            try {
                List<EquipInfo> curEquips = GameManager.Instance.GetEquipInfo();
                equipID = curEquips.Select((i) => { return i.equipID; }).ToList();
            } catch (Exception) {

            }
        }
        else {
            roleID = UnityEngine.Random.Range(0, 2);
            equipID.Add(UnityEngine.Random.Range(101, 112));
            equipID.Add(UnityEngine.Random.Range(201, 208));
            equipID.Add(UnityEngine.Random.Range(301, 308));
            equipID.Add(UnityEngine.Random.Range(401, 416));
            equipID.Add(UnityEngine.Random.Range(501, 511));
            equipID.Add(UnityEngine.Random.Range(601, 608));
        }

        //make player
        GameObject go = Instantiate(raceTemplate[roleID]);
        // roleID indexes raceTemplate, so the template list needs an entry for every role id used.
        equipID.ForEach((id) => {
            EquipController.Instance.EquipSingle(go, id);
        });
        EquipCheckItem[] items = go.GetComponentsInChildren<EquipCheckItem>();
        foreach (EquipCheckItem item in items) {
            item.enabled = false;
        }

        RacePlayer player = go.GetComponent<RacePlayer>();
        if (isMainPlayer) {
            player.isPlayer = true;
            // Only the main player becomes the camera target and gets the fixed localized name.
            CameraController.Instance.target = player.transform;
            player.SetRoleName(GameManager.Instance.GetLanguage("Text_00164"));
        }
        player.ShowName(true);
        player.NameLookAt(Camera.main.transform.position);

        return player;
    }

    #endregion

    #region Start to race camera

    /// <summary>
    /// Moves the camera to a fixed pose over about one second. Each step covers the starting
    /// distance and angle per second, so both arrive as the time runs out, and the final
    /// assignments remove any remaining error.
    /// </summary>
    IEnumerator StartToRaceCamera()
    {
        Transform transformObj = Camera.main.transform;
        Vector3 targetPos = new Vector3(0, 3, -5.5f);
        Vector3 targetEulerAngle = new Vector3(5, 0, 0);

        float duration = 1f;

        Quaternion targetRotation = Quaternion.Euler(targetEulerAngle);
        float angle = Quaternion.Angle(targetRotation, transformObj.rotation);
        float distance = Vector3.Distance(targetPos, transformObj.position);

        while (duration > 0) {
            duration -= Time.deltaTime;
            transformObj.position = Vector3.MoveTowards(transformObj.position, targetPos, distance * Time.deltaTime);
            transformObj.rotation = Quaternion.RotateTowards(transformObj.rotation, targetRotation, angle * Time.deltaTime);
            // Names turn toward the moving camera on each frame of the move.
            racePlayers.ForEach((i) => { i.NameLookAt(transformObj.position); });
            yield return null;
        }

        //Make sure is accurate
        transformObj.position = targetPos;
        transformObj.rotation = targetRotation;

        mainPlayer.NameLookAt(transformObj.position);
        racePlayers.ForEach((i) => { i.textName.transform.localRotation = Quaternion.Euler(0, 180, 0); });
    }

    #endregion

    #region Race Logic

    /// <summary>
    /// The stages are awaited in order because later stages read what earlier ones set:
    /// WaitRacerAdd needs curRaceTrackRes, and the camera move iterates racePlayers. The camera
    /// move is not awaited and runs alongside the countdown.
    /// </summary>
    IEnumerator RaceReadyAsync()
    {
        currentState = RaceState.Ready;

        CameraController.Instance.OnResetRace();
        yield return SelectRandomTrack();
        yield return WaitRacerAdd();
        if (OnRaceReady != null) {
            OnRaceReady();
        }
        StartCoroutine(StartToRaceCamera());
        yield return CountDownStart();
        RaceStart();
    }

    public RaceTrackPattern curRaceTrackRes { get; private set; }
    public float posStart { get; private set; }
    public float posEnd { get; private set; }

    IEnumerator SelectRandomTrack()
    {
        yield return null;
        TrackController trackController = GetComponent<TrackController>();
        // Random.Range with ints yields any pattern index from 0 to Count-1.
        int index = UnityEngine.Random.Range(0, trackController.raceTrackPatterns.Count);
        trackController.curRaceTrackPatternIndex = index;
        curRaceTrackRes = trackController.raceTrackPatterns[index];
        trackController.BuildRaceTrack();
        yield return null;
        // posEnd is the finish line's Z position, or 400 when no finish line is found under this
        // object.
        ItemFinishLine finishLine = GetComponentInChildren<ItemFinishLine>();
        if (finishLine) {
            posEnd = finishLine.transform.position.z;
        }
        else {
            posEnd = 400;
        }
    }

    IEnumerator WaitRacerAdd()
    {
        // Racers left from a previous race are destroyed before the list is rebuilt.
        if (racePlayers != null && racePlayers.Count > 0) {
            racePlayers.ForEach((i) => { Destroy(i.gameObject); });
        }

        racePlayers = new List<RacePlayer>();

        //make player
        float[] xOffsets = new float[3] { 0, -0.75f, 0.75f };
        // Remote records for this user and track are requested first. If the request fails, the
        // racers fall back to the track's own data in shuffled order.
        HttpRequest<List<RemoteApi.Record>> req = RemoteApi.LoadUserRecord(GameManager.Instance.UserID, curRaceTrackRes.id);
        yield return req.Send();
        List<int> randomIndexs = new List<int>();
        for (int i = 0; i < curRaceTrackRes.data.Count; i++) {
            randomIndexs.Add(i);
        }
        randomIndexs.Shuffle();

        // Slot 0 is the main player. Slots 1 and 2 each wait 1 to 2 seconds and take entry i-1, so
        // slot 2 takes result[1] or the second shuffled index. A slot with no entry left loads no
        // data.
        for (int i = 0; i < 3; i++) {
            if (i > 0) {
                yield return new WaitForSeconds(UnityEngine.Random.Range(1f, 2f));
            }
            RacePlayer racer = MakeRacePlayer(i == 0);
            if (req.isSuccess) {
                if (i > 0 && i <= req.result.Count) {
                    racer.LoadData(req.result[i - 1].data);
                }
            } else {
                if (i > 0 && i <= randomIndexs.Count) {
                    int index = randomIndexs[i - 1];
                    racer.LoadData(curRaceTrackRes.data[index]);
                }
            }
            if (i > 0) {
                // The other racers get a localized prefix plus a number from 1000 to 9998 and are
                // drawn at 0.25 transparency.
                racer.SetRoleName(GameManager.Instance.GetLanguage("Text_00165") + UnityEngine.Random.Range(1000, 9999));
                racer.SetTransparent(0.25f);
            }
            racer.RaceReady();
            racePlayers.Add(racer);
            //set x offset
            Vector3 pos = racer.transform.localPosition;
            // Racers are placed by slot: the main player at 0 and the other two at -0.75 and 0.75.
            pos.x = xOffsets[i];
            racer.transform.localPosition = pos;
        }
        // The main player is found by the isPlayer flag, which MakeRacePlayer sets only for slot
        // 0; posStart is its starting Z.
        mainPlayer = racePlayers.Find((i) => { return i.isPlayer; });
        posStart = mainPlayer.transform.position.z;
        yield return new WaitForSeconds(1);
    }

    /// <summary>
    /// Reports 3, 2 and 1 one second apart, then 0 after the last second, so OnCountDown fires four
    /// times over three seconds.
    /// </summary>
    IEnumerator CountDownStart()
    {
        int count = 3;
        while (true) {
            if (OnCountDown != null) {
                OnCountDown(count);
            }
            yield return new WaitForSeconds(1);
            --count;
            if (count <= 0) {
                if (count == 0 && OnCountDown != null) {
                    OnCountDown(0);
                }
                break;
            }
        }
    }

    public void RaceReady()
    {
        if (OnRaceReset != null) {
            OnRaceReset();
        }
        StartCoroutine(RaceReadyAsync());
    }

    public void RaceStart()
    {
        racePlayers.ForEach((i) => {
            i.RaceStart();
        });
        // The frame counter restarts here, so the first frame passed to racers is frame 1.
        currentFrame = 0;
        currentState = RaceState.Racing;
        if (OnRaceStart != null) {
            OnRaceStart();
        }
    }

    #endregion

    #region Main

    protected void Awake()
    {
        // Awake runs before Start, so Instance and the main camera are ready before RaceReady
        // launches the race.
        Instance = this;
        CameraController.Instance.InitMainCamera();
    }


    void Start()
    {
        RaceReady();
    }

    protected void OnDestroy()
    {
        Instance = null;
    }

    protected void Update()
    {
        if (isRacing) {
            // The end is checked before stepping, so the Update that detects the finish runs no
            // further frames.
            if (CheckEnd()) {
                RaceEnd();
                return;
            }
            dt += Time.deltaTime;
            // Accumulated time is spent in whole frames. With frameInterval 0.01 and 0.035 seconds
            // accumulated, three frames run and 0.005 seconds carries over; a long stall runs many
            // frames in one Update.
            while (dt > frameInterval) {
                dt -= frameInterval;
                currentFrame++;
                racePlayers.ForEach((i) => {
                    i.UpdateFrame(currentFrame);
                });
            }
        }
    }

    protected void LateUpdate()
    {
        if (isRacing) {
            // The camera follows in LateUpdate, after racers have moved this frame.
            CameraController.Instance.OnLateUpdate(true);
        }
    }

    bool CheckEnd()
    {
        // Only the main player's state decides the end; other racers may still be mid-race.
        return mainPlayer.raceState == RaceState.Finish;
    }

    public void RaceEnd()
    {
        // State is set to Finish first, so Update stops stepping before the racers and listeners
        // are told.
        currentState = RaceState.Finish;
        racePlayers.ForEach((i) => {
            i.RaceEnd();
        });
        if (OnRaceEnd != null) {
            OnRaceEnd();
        }
    }

    #endregion
}

[Serializable]
public class RaceRecord
{
    public string roleName;
    public int role;
    public List<int> equips;
    public int time;
    /// <summary>
    /// inputs starts as an empty list, so new records can take inputs without a null check.
    /// </summary>
    public List<RaceInput> inputs = new List<RaceInput>();
}

[Serializable]
public class RaceInput
{
    public int frame;
    public VirtualInputType input;
}
