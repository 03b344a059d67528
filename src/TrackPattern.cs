/*
 * Per-pattern data: a theme used for grouping, an inclusive speed range TrackController filters
 * on, and start/end flags it looks up.
 */
using UnityEngine;

public class TrackPattern : MyMonoBehaviour {
    [Header("主题")] public Theme theme;
    [Header("最低出现速度")] public int minSpeed;
    [Header("最高出现速度")] public int maxSpeed;

    [Header("是否为场景起点")] public bool isStart;
    [Header("是否为场景终点")] public bool isEnd;
    [Header("旧版主题")] public PatternID oldPatternId;
    [Header("旧版主题索引")] public int oldIndex;
    [Header("旧版主题索引2")] public int oldIndex2;
}
