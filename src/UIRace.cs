/*
 * Drives the race screen from RaceController events. Start subscribes the handlers and OnDestroy
 * removes them. The screen shows the countdown images, swaps the energy bar for the sprint button
 * when energy fills, and refreshes the timer and minimap each frame while racing. When the race
 * ends, a coroutine ranks racers by finishing frame count and credits gold for the player's rank.
 * It then reveals a three-place podium and the reward widgets, and sends the player's record to
 * the server. The ready button cancels that coroutine and hides the result panel, so a new race
 * can begin from any point of the reveal.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 比赛界面
/// </summary>
public class UIRace : MyMonoBehaviour
{
    [SerializeField]
    Text txtRaceTime;
    [SerializeField]
    Button btnReady;
    [SerializeField]
    Text textRestart;
    [SerializeField]
    Button btnBack;
    [SerializeField]
    Image energyBar;
    [SerializeField]
    CanvasGroup energyRoot;
    [SerializeField]
    Button btnSprint;
    [SerializeField]
    WidgetMiniMap miniMap;
    [SerializeField]
    GameObject[] countDownImg;
    [SerializeField]
    GameObject resultPanel;
    [SerializeField]
    WidgetReward widgetReward;
    [SerializeField]
    Transform containerReward;
    /// <summary>
    /// Spawned when the result panel opens and destroyed when it closes; rewardCamera holds the
    /// live instance, so at most one exists at a time.
    /// </summary>
    [SerializeField]
    GameObject rewardCameraPrefab;
    /// <summary>
    /// One label per podium place, indexed the same way as the sorted ranks array.
    /// </summary>
    [SerializeField]
    Text[] textScores;
    GameObject rewardCamera;
    /// <summary>
    /// Last energy fill ratio, the new value divided by sprintEnergyMax; 1 or more means full.
    /// </summary>
    public float percent;

    /// <summary>
    /// Set in Start, so it is null until this component's first frame.
    /// </summary>
    public static UIRace instance { get; set; }

    protected void Start()
    {
        instance = this;
        GameManager.Instance.InitText(textRestart, "Text_22215");

        btnReady.onClick.AddListener(() =>
        {
            // Stopped by name because it was started by name; otherwise a reveal still waiting
            // would reopen the panel and recreate the reward camera after it was hidden.
            StopCoroutine(nameof(ShowRaceResultAsync));
            ShowResultPanel(false);
            RaceController.Instance.RaceReady();
            GameManager.Instance.PlaySound(AudioID.ClickButton);
        });

        btnSprint.onClick.AddListener(() =>
        {
            RacePlayer mainPlayer = RaceController.Instance.mainPlayer;
            // Does nothing when there is no main player; otherwise the button hides and the energy
            // bar returns until energy fills again.
            if (mainPlayer)
            {
                GameManager.Instance.PlaySound(AudioID.Sprint);
                mainPlayer.Sprint();
                mainPlayer.RecordSprint();
                ShowSprintButton(false);
                SprintLine.Show();
            }
        });

        btnBack.onClick.AddListener(() =>
        {
            GameManager.Instance.GoToPlayground(false);
            GameManager.Instance.PlaySound(AudioID.ClickButton);
        });

        RaceController raceController = RaceController.Instance;
        if (raceController)
        {
            raceController.OnRaceReset += OnRaceReset;
            raceController.OnRaceReady += OnRaceReady;
            raceController.OnRaceStart += OnRaceStart;
            raceController.OnRaceEnd += OnRaceEnd;
            raceController.OnEnergyChanged += OnEnergyChanged;
            raceController.OnEnergyReset += OnEnergyReset;
            raceController.OnCountDown += OnCountDown;
        }
    }

    /// <summary>
    /// Removing the same handlers added in Start keeps the controller from calling into this
    /// destroyed screen.
    /// </summary>
    private void OnDestroy()
    {
        RaceController raceController = RaceController.Instance;
        if (raceController)
        {
            raceController.OnRaceReset -= OnRaceReset;
            raceController.OnRaceReady -= OnRaceReady;
            raceController.OnRaceStart -= OnRaceStart;
            raceController.OnRaceEnd -= OnRaceEnd;
            raceController.OnEnergyChanged -= OnEnergyChanged;
            raceController.OnEnergyReset -= OnEnergyReset;
            raceController.OnCountDown -= OnCountDown;
        }
    }

    private void OnCountDown(int n)
    {
        // Every image is hidden first, so at most one shows; an n outside the array just clears
        // them all. For example, n = 2 shows countDownImg[2].
        HideCountDown();

        if (n >= 0 && n < countDownImg.Length)
        {
            countDownImg[n].SetActive(true);
            // Index 0 is the last step: it plays the whistle and clears itself after one second,
            // since no further countdown call arrives to hide it.
            if (n == 0)
            {
                Invoke(nameof(HideCountDown), 1f);
                GameManager.Instance.PlaySound(AudioID.Whistle);
            }
        }
    }

    private void HideCountDown()
    {
        for (int i = 0; i < countDownImg.Length; i++)
        {
            countDownImg[i].SetActive(false);
        }
    }

    /// <summary>
    /// The sprint button and the energy bar are never visible together.
    /// </summary>
    private void ShowSprintButton(bool isShow)
    {
        if (isShow)
        {
            btnSprint.gameObject.SetActive(true);
            energyRoot.gameObject.SetActive(false);
        }
        else
        {
            btnSprint.gameObject.SetActive(false);
            energyRoot.gameObject.SetActive(true);
        }
    }

    private void OnRaceReset()
    {
        txtRaceTime.text = "00.00.000";
        ShowResultPanel(false);
        ShowSprintButton(false);
        // Passing zero empties the fill through the same path as live updates.
        OnEnergyChanged(0, 0);
        miniMap.ResetMiniMap();
    }

    private void OnRaceReady()
    {
        SprintLine.Hide();
    }

    private void OnRaceStart()
    {
    }

    private void OnRaceEnd()
    {
        StartCoroutine(nameof(ShowRaceResultAsync));
    }

    private void ShowResultPanel(bool isShow)
    {
        if (isShow)
        {
            resultPanel.SetActive(true);
            if (!rewardCamera)
            {
                rewardCamera = Instantiate(rewardCameraPrefab);
            }
        }
        else
        {
            resultPanel.SetActive(false);
            if (rewardCamera)
            {
                Destroy(rewardCamera);
                rewardCamera = null;
            }
        }
    }

    /// <summary>
    /// Expects exactly three racers and at least three textScores labels, since the podium uses
    /// fixed indices 0 to 2 and a three-entry position array.
    /// </summary>
    private IEnumerator ShowRaceResultAsync()
    {
        containerReward.DestroyAllChildren();

        Debug.Log("显示比赛结果");
        // Sorted by ascending frame count, so the fastest finisher is ranks[0] and the player's
        // rank is its index plus one.
        RacePlayer[] ranks = RaceController.Instance.racePlayers.OrderBy((i) => i.raceTime).ToArray();
        int playerRank = 1;
        for (int i = 0; i < ranks.Length; i++)
        {
            if (ranks[i].isPlayer)
            {
                playerRank = i + 1;
            }
            else
            {
                ranks[i].SetTransparent(1f);
            }
        }
        // Gold is credited here, before the first wait, so stopping the coroutine later does not
        // take it back.
        var rewards = GetRaceAward(playerRank);

        yield return new WaitForSeconds(1.22f);
        GameManager.Instance.PlaySound(AudioID.ResultMusicEffect);
        // Racers are parked far off to the side so that none appears until its podium slot is
        // reached.
        ranks[0].transform.position = new Vector3(1000f, 0f, 0f);
        ranks[1].transform.position = new Vector3(1000f, 0f, 0f);
        ranks[2].transform.position = new Vector3(1000f, 0f, 0f);
        // Slot 0 (the winner) is centre and highest, slot 1 is right, and slot 2 is left and
        // lowest.
        Vector3[] allPos = new Vector3[] { new Vector3(0f, 0.42f, 0f), new Vector3(1f, -0.06f, 0f), new Vector3(-1f, -0.28f, 0f) };
        ShowResultPanel(true);

        for (int i = 0; i < ranks.Length; i++)
        {
            textScores[i].gameObject.SetActive(false);
        }

        // Runs in reverse, so third place appears first and the winner last, half a second apart.
        for (int i = ranks.Length - 1; i >= 0; i--)
        {
            yield return new WaitForSeconds(0.5f);
            ranks[i].transform.position = allPos[i];
            ranks[i].PlayAnimation("RaceWin");
            ranks[i].ShowName(false);
            textScores[i].text = ranks[i].GetRoleName() + "\n" + this.FormatTime(ranks[i].raceTime);
            textScores[i].gameObject.SetActive(true);
        }

        for (int i = 0; i < rewards.Count; i++)
        {
            yield return new WaitForSeconds(0.5f);
            var instReward = Instantiate(widgetReward, containerReward);
            instReward.SetAward(rewards[i]);
        }

        string uid = GameManager.Instance.UserID;
        int raceId = RaceController.Instance.curRaceTrackRes.id;
        RacePlayer player = RaceController.Instance.mainPlayer;
        // Both callbacks only log, so a failed save is neither retried nor shown to the player.
        RemoteApi.SaveUserRecord(uid, raceId, player.SaveData(), player.raceTime,
            (string data) =>
            {
                Debug.Log("save user record " + data);
            },
            (int code, string err) =>
            {
                Debug.Log("save user record fail:" + code + err);
            });
    }

    private void OnEnergyChanged(float oldValue, float newValue)
    {
        // Example: with a max of 100, a new value of 50 gives a half-filled bar, and reaching 100
        // shows the sprint button. A drop below full never hides the button here; only a sprint or
        // a reset does.
        float max = RaceController.Instance.setting.sprintEnergyMax;
        this.percent = newValue / max;
        energyBar.fillAmount = percent;
        if (percent >= 1f)
        {
            ShowSprintButton(true);
        }
    }

    private void OnEnergyReset(float value)
    {
        SprintLine.Hide();
        float max = RaceController.Instance.setting.sprintEnergyMax;
        this.percent = value / max;
        energyBar.fillAmount = percent;
        if (percent >= 1f)
        {
            ShowSprintButton(true);
        }

        // The bar blinks out and back in to mark the reset.
        StartCoroutine(FadeEnergyRoot());
    }

    IEnumerator FadeEnergyRoot()
    {
        // The loop overwrites alpha with time on its first frame, so the bar effectively starts
        // near full. It fades out over one second, stays hidden for half a second, fades back in
        // over one second and ends at exactly 1.
        energyRoot.alpha = 0f;
        float time = 1f;
        while (time > 0f)
        {
            time -= Time.deltaTime;
            energyRoot.alpha = time;
            yield return null;
        }

        yield return new WaitForSeconds(0.5f);
        time = 0f;
        while (time < 1f)
        {
            time += Time.deltaTime;
            energyRoot.alpha = time;
            yield return null;
        }
        energyRoot.alpha = 1f;
    }

    private string FormatTime(int frames)
    {
        // Race time is counted in frames, and frameInterval converts it to seconds. Example: 1234
        // frames at 0.02 gives 24.68 s, or 24680 ms, shown as 00:24.680. Minutes wrap after an
        // hour because only TimeSpan.Minutes is printed.
        float seconds = frames * RaceController.Instance.frameInterval;
        int ms = Mathf.FloorToInt(seconds * 1000);
        var t = new TimeSpan(0, 0, 0, 0, ms);
        return String.Format("{0:D2}:{1:D2}.{2:D3}", t.Minutes, t.Seconds, t.Milliseconds);
    }

    protected void Update()
    {
        // Outside the Racing state, the timer freezes at its last value.
        if (RaceController.Instance.currentState == RaceState.Racing)
        {
            txtRaceTime.text = FormatTime(RaceController.Instance.currentFrame);

            miniMap.UpdatePosition(RaceController.Instance.racePlayers);
        }
    }

    /// <summary>
    /// Ranks 1, 2 and 3 earn 400, 200 and 100 of item id 0 and add the same amount to TotalGold;
    /// any other rank yields an empty list and no gold.
    /// </summary>
    List<Reward> GetRaceAward(int rank)
    {
        List<Reward> list = new List<Reward>();
        if (rank == 1)
        {
            list.Add(new Reward(0, 400));
            GameManager.Instance.TotalGold += 400;
        }
        else if (rank == 2)
        {
            list.Add(new Reward(0, 200));
            GameManager.Instance.TotalGold += 200;
        }
        else if (rank == 3)
        {
            list.Add(new Reward(0, 100));
            GameManager.Instance.TotalGold += 100;
        }
        return list;
    }
}
