/*
 * Lays out a row of reusable track sections along z, 64 units apart, and fills each with a track
 * pattern and a building pattern chosen by theme. InitPattern groups the inspector pattern lists
 * by theme, and it must run before any lookup. In random mode, ResetTrack picks patterns by theme
 * and current speed. Each NextTrack call then takes the front section, gives it a new pattern and
 * moves it past the farthest one. Otherwise BuildRaceTrack lays out the fixed sequence of the
 * selected race pattern. The class also toggles, clears and stops the items under its sections.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class TrackController : MyMonoBehaviour, ITrack {
    /// <summary>
    /// Set in Start, so it is null before this component's first Start; TrackNextTrigger reaches
    /// the controller through it.
    /// </summary>
    public static TrackController Instance { get; private set; }

    /// <summary>
    /// Length in z of one section; the section at position index n sits at z = n * 64, for example
    /// index 5 at 320.
    /// </summary>
    private const float preSectionLength = 64f;

    [Header("跑道数量")] public int trackCount = 4;
    [Header("基础跑道模板")] [SerializeField] private TrackSection trackTemplate;

    /// <summary>
    /// Built by InitPattern from trackPatterns; each theme key maps to all patterns with that
    /// theme, in list order.
    /// </summary>
    private Dictionary<Theme, List<TrackPattern>> themeTrackPatterns = new Dictionary<Theme, List<TrackPattern>>();
    [Header("所有可用赛道")] [SerializeField] private List<TrackPattern> trackPatterns;

    private Dictionary<Theme, List<BuildingPattern>> themeBuildingPatterns =
        new Dictionary<Theme, List<BuildingPattern>>();

    [Header("所有可用建筑物")] [SerializeField] private List<BuildingPattern> buildingPatterns;

    [Header("是否随机生成跑道")] [SerializeField] private bool isRandom;
    [Header("测试模式")] [SerializeField] private bool isTest;
    [Header("初始化主题样式")] public Theme initTheme;

    [Header("所有竞速赛道资源")] public List<RaceTrackPattern> raceTrackPatterns;
    [Header("当前竞速赛道索引")] public int curRaceTrackPatternIndex;

    private List<Theme> themes = new List<Theme>();
    private List<TrackSection> trackSections;
    private Theme currentTheme;
    /// <summary>
    /// Position index the next recycled section will take; after a random reset with 4 sections it
    /// is 4, so the first NextTrack moves a section to z = 256.
    /// </summary>
    private int nextIndex;

    #region EDITOR

    [InspectorButton("重新实例化跑道上的道具")]
    private void LoadItem() {
        // GetComponentsInChildren without includeInactive finds only active ItemSlots.
        ItemSlot[] arrItemSlot = GetComponentsInChildren<ItemSlot>();
        for (int i = 0; i < arrItemSlot.Length; i++) {
            arrItemSlot[i].Load();
        }
    }

    [InspectorButton("清除跑道所有道具(保留道具位置)")]
    private void ClearItem() {
        ItemSlot[] arrItemSlot = GetComponentsInChildren<ItemSlot>();
        for (int i = 0; i < arrItemSlot.Length; i++) {
            arrItemSlot[i].Clear();
        }
    }

    [InspectorButton("重新构建赛道")]
    public void RebuildTrack() {
        // Theme groups are rebuilt before ResetTrack because its pattern lookups read them.
        transform.DestroyAllChildrenImmediate();
        InitPattern();
        ResetTrack();
    }

    #endregion

    /// <summary>
    /// 开发调试用的，切换当前的跑道样式（几何体）
    /// </summary>
    /// <param name="themeId"></param>
    public void SwitchTrackTheme(int themeId) {
        // The id is cast straight to Theme with no range check.
        currentTheme = (Theme) themeId;

        // Section 0 is left unchanged; section 1 gets the theme's start pattern and the rest get
        // random patterns valid for the current speed, each with a random building.
        for (int i = 1; i < trackSections.Count; i++) {
            if (i == 1) {
                trackSections[i].SwitchTrack(GetThemeTrackStart(currentTheme));
            }
            else {
                trackSections[i].SwitchTrack(GetThemeTrackRandom(currentTheme));
            }

            trackSections[i].SwitchBuilding(GetRandomBuildingPattern(currentTheme));
        }
    }

    /// <summary>
    /// 通知下一跑道片
    /// </summary>
    public void NextTrack() {
        // Only random mode recycles; in race mode this call does nothing.
        if (isRandom) {
            // The front section is the one about to be moved, so its pattern is set before
            // UpdateTrackSectionLoop reloads it at z = nextIndex * 64.
            trackSections[0].trackPattern = GetThemeTrackRandom(currentTheme);
            UpdateTrackSectionLoop(nextIndex);
            nextIndex++;
        }
    }

    /// <summary>
    /// 根据赛道id。构建竞赛赛道。id为当前竞速赛道ID，找到对应的数组
    /// </summary>
    public void BuildRaceTrack() {
        // Throws if curRaceTrackPatternIndex is outside raceTrackPatterns.
        RaceTrackPattern trackPattern = this.raceTrackPatterns[this.curRaceTrackPatternIndex];
        this.trackSections = GetComponentsInChildren<TrackSection>().ToList();
        int sectionCount = trackPattern.pattern.Count;
        // Existing child sections are reused; the list is padded with template copies or trimmed
        // from the end so it matches the race pattern's length.
        while (this.trackSections.Count < sectionCount) {
            this.trackSections.Add(Instantiate<TrackSection>(trackTemplate, base.transform));
        }
        while (this.trackSections.Count > sectionCount) {
            Destroy(this.trackSections[sectionCount].gameObject);
            this.trackSections.RemoveAt(sectionCount);
        }

        for (int i = 0; i < sectionCount; i++) {
            //设置跑道片名字
            this.trackSections[i].name = "Track" + i;
            // Race pattern entries are ids matched against the last two characters of track
            // pattern names; no match leaves the section without items.
            this.trackSections[i].trackPattern = this.GetTrackById(trackPattern.pattern[i]);
            this.trackSections[i].SwitchBuilding(this.GetRandomBuildingPattern(this.initTheme));
        }

        // Each call rotates the front section to the back, so after Count calls the list is back
        // in order with section i at z = i * 64.
        for (int i = 0; i < this.trackSections.Count; i++) {
            this.UpdateTrackSectionLoop(i);
        }

        this.nextIndex = this.trackSections.Count - 1;
    }

    private void ResetTrack() {
        // Test mode keeps whatever sections are already in the scene.
        if (isTest) {
            return;
        }

        if (!isRandom) {
            BuildRaceTrack();
            return;
        }

        currentTheme = initTheme;

        // Sections already under this object are reused and more are added up to trackCount; any
        // beyond trackCount are kept.
        trackSections = GetComponentsInChildren<TrackSection>().ToList();
        while (trackSections.Count < trackCount) {
            trackSections.Add(Instantiate(trackTemplate, transform));
        }

        for (int i = 0; i < trackSections.Count; i++) {
            trackSections[i].name = "Track" + i;

            // Can be null when no pattern of initTheme allows the current speed.
            trackSections[i].trackPattern = GetThemeTrackRandom(initTheme);
            trackSections[i].SwitchBuilding(GetRandomBuildingPattern(initTheme));
        }

        for (int i = 0; i < trackSections.Count; i++) {
            UpdateTrackSectionLoop(i);
        }

        // The next recycled section goes just past the farthest one.
        nextIndex = trackSections.Count;
    }

    public int GetCurItemIndex() {
        return 0;
    }

    public void OnReset() {
        ResetTrack();
    }

    public void SwitchGoldStatus(bool isDouble) {
        ItemGold[] arrGold = GetComponentsInChildren<ItemGold>();
        for (int i = 0; i < arrGold.Length; i++) {
            if (arrGold[i].gameObject.activeInHierarchy) {
                arrGold[i].SwitchStatus(isDouble);
            }
        }
    }

    public void SwitchScoreStatus(bool isDouble) {
        ItemScore[] arrScore = GetComponentsInChildren<ItemScore>();
        for (int i = 0; i < arrScore.Length; i++) {
            if (arrScore[i].gameObject.activeInHierarchy) {
                arrScore[i].SwitchStatus(isDouble);
            }
        }
    }

    public void ShowHighGold(bool isShow) {
        SkyItem skyItem = SkyItem.instance;
        if (!skyItem) return;

        PlayerController playerCtrl = GameManager.Instance.PlayerCtrl;
        if (!playerCtrl)
            return;
        float speed = GameManager.Instance.speed;
        // Hiding passes zero flight time; showing passes the player's TimeFly.
        float timeFly = isShow ? GameManager.Instance.PlayerCtrl.TimeFly : 0f;
        //第几米处生成
        float z = playerCtrl.transform.position.z;

        skyItem.MakeItem(speed, timeFly, z);
    }

    public void ClearObstacle(float playerZ, float range) {
        Vector3 pos = Vector3.zero;
        pos.z = playerZ;

        // The sphere is centred at x = 0, y = 0 at the player's z.
        Collider[] arrCollider = Physics.OverlapSphere(pos, range);

        for (int i = 0; i < arrCollider.Length; i++) {
            Item item = arrCollider[i].GetComponent<Item>();
            if (item) {
                //如果是强化金币先不处理
                ItemGold itemGold = item as ItemGold;
                // Every other Item on a hit collider's object is deactivated rather than
                // destroyed.
                if (itemGold && itemGold.isHigh) continue;

                item.gameObject.SetActive(false);
            }
        }
    }

    public void StopItemCoroutine() {
        var arrItem = GetComponentsInChildren<Item>();
        for (int i = 0; i < arrItem.Length; i++) {
            arrItem[i].StopAllCoroutines();
        }
    }


    /// <summary>
    /// Runs as a coroutine: the theme groups are ready on the first frame, and loading is reported
    /// complete one second later.
    /// </summary>
    private IEnumerator Start() {
        Instance = this;
        InitPattern();

        yield return new WaitForSeconds(1f);
        GameManager.Instance.LoadingPercent = 100f;
    }

    private void InitPattern() {
        themeTrackPatterns.Clear();
        // FindAll runs once per new theme: a theme is grouped on its first occurrence and skipped
        // afterwards.
        for (int i = 0; i < trackPatterns.Count; i++) {
            Theme _theme = trackPatterns[i].theme;
            if (!themeTrackPatterns.ContainsKey(_theme)) {
                //获取背景类型key的所有样式
                var pats = trackPatterns.FindAll(item => item.theme == _theme);
                themeTrackPatterns.Add(_theme, pats);
            }
        }

        themes = themeTrackPatterns.Keys.ToList();


        themeBuildingPatterns.Clear();
        for (int i = 0; i < buildingPatterns.Count; i++) {
            Theme _theme = buildingPatterns[i].theme;
            if (!themeBuildingPatterns.ContainsKey(_theme)) {
                var pats = buildingPatterns.FindAll(item => item.theme == _theme);
                themeBuildingPatterns.Add(_theme, pats);
            }
        }
    }

    private void UpdateTrackSectionLoop(int index) {
        // Rotates the list: the front section moves to z = index * 64, its items are
        // reinstantiated from its current trackPattern, and it becomes the last element; buildings
        // are not reloaded here.
        var first = trackSections[0];
        trackSections.RemoveAt(0);
        var pos = first.transform.position;
        pos.z = index * preSectionLength;
        first.transform.position = pos;
        first.ReloadTrack();
        trackSections.Add(first);
    }

    /// <summary>
    /// 随机获取一个满足速度要求的跑道样式
    /// </summary>
    /// <param name="theme"></param>
    /// <returns></returns>
    private TrackPattern GetThemeTrackRandom(Theme theme) {
        // Speed is 0 when no GameManager exists.
        float speed = 0f;
        if (GameManager.Instance) {
            speed = GameManager.Instance.speed;
        }

        if (themeTrackPatterns.ContainsKey(theme)) {
            List<TrackPattern> lstPattern =
                themeTrackPatterns[theme].FindAll(i => speed >= i.minSpeed && speed <= i.maxSpeed);
            if (lstPattern.Count == 0) {
                return null;
            }

            if (lstPattern.Count == 1) {
                return lstPattern[0];
            }

            int idx = Random.Range(0, lstPattern.Count);
            return lstPattern[idx];
        }

        return null;
    }

    /// <summary>
    /// 获取指定下标的跑道样式
    /// </summary>
    /// <param name="theme"></param>
    /// <param name="index"></param>
    /// <returns></returns>
    private TrackPattern GetThemeTrackByIndex(Theme theme, int index) {
        if (themeTrackPatterns.ContainsKey(theme)) {
            if (index >= 0 && index < themeTrackPatterns[theme].Count) {
                return themeTrackPatterns[theme][index];
            }
        }

        return null;
    }

    /// <summary>
    /// 根据跑道id获取对应的跑道样式
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    private TrackPattern GetTrackById(int id) {
        return trackPatterns.Find(i => {
            // The last two characters of the name are the id, so a name ending in 07 gives 7;
            // names need at least two characters, and the first match wins.
            string numbers = i.name.Substring(i.name.Length - 2);
            int n = 0;
            if (int.TryParse(numbers, out n)) {
                return id == n;
            }

            return false;
        });
    }

    private TrackPattern GetThemeTrackStart(Theme theme) {
        if (themeTrackPatterns.ContainsKey(theme)) {
            // Returns the first pattern flagged isStart, or null.
            return themeTrackPatterns[theme].Find(i => i.isStart);
        }

        return null;
    }

    private TrackPattern GetThemeTrackEnd(Theme theme) {
        if (themeTrackPatterns.ContainsKey(theme)) {
            return themeTrackPatterns[theme].Find(i => i.isEnd);
        }

        return null;
    }

    /// <summary>
    /// Uniform pick among the theme's buildings; null when the theme has none.
    /// </summary>
    private BuildingPattern GetRandomBuildingPattern(Theme theme) {
        if (themeBuildingPatterns.ContainsKey(theme)) {
            List<BuildingPattern> arr = themeBuildingPatterns[theme];
            if (arr.Count == 0) {
                return null;
            }

            if (arr.Count == 1) {
                return arr[0];
            }

            int idx = Random.Range(0, arr.Count);
            return arr[idx];
        }

        return null;
    }

    public void BuildTrackWithPattern(RaceTrackPattern trackPattern) {
        this.transform.DestroyAllChildren();
    }
}
