/*
 * Holds a single Theme value that is set in the Inspector.
 */
using UnityEngine;

public class BuildingPattern : MyMonoBehaviour
{
	[Header("主题")]
	public Theme theme;
}
