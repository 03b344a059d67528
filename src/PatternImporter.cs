/*
 * Holds Inspector settings for a pattern id and two indexes, plus a prefab lookup keyed by pattern
 * id and index. It requires a TrackController on the same object.
 */
using UnityEngine;
using System.Collections.Generic;
using DorviRix;

[RequireComponent(typeof(TrackController))]
public class PatternImporter : MyMonoBehaviour
{
	[Header("样式导入")]
	[SerializeField]
	PatternID theme;
	[Header("导入样式列表")]
	[SerializeField]
	int patternIndex;
	[Header("导入样式列表2")]
	[SerializeField]
	int patternIndex2;


	Dictionary<PatternID, Dictionary<int,GameObject>> allPrefabs;
}
