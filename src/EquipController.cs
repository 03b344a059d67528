/*
 * Loads the equipment and skill-level tables from bundled JSON, merges saved equipment progress
 * into the equipment table, attaches equipment models to a character, and decides whether any
 * equipped piece can be upgraded. The singleton's constructor reads the skill table and keeps the
 * raw equipment JSON. InitEquipData must run before any equipment query, because only it builds
 * equipInfoList. Model prefabs are loaded once per id and cached in equipResource.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using System;

public class EquipController
{
	private const string equipDir="Equip/";

	private static EquipController instance = null;

	/// <summary>
	/// Raw equipment JSON, kept so InitEquipData can build a fresh table from it on every call.
	/// </summary>
	string equipInfo;
	List<EquipInfo> equipInfoList;
	/// <summary>
	/// One row per skill level, indexed by list position: double gold, double score, invincible,
	/// magnet and fly durations, with the price last.
	/// </summary>
	List<List<float>> equipSkillInfoList;
	Dictionary<int,UnityEngine.Object> equipResource;



	private EquipController()
	{
		equipResource = new Dictionary<int, UnityEngine.Object> ();
		InitEquipSkillData ();
		InitEquipBaseData ();
	}

	public static EquipController Instance {
		get {
			return instance != null ? instance : (instance = new EquipController ());
		}
	}

	/// <summary>
	/// True when at least one equipped piece with a skill is below its level cap and GameManager's
	/// total count for that skill reaches the price of the next level. The level is current skill
	/// plus current suit level. The cap adds the max suit level only when the whole suit is worn.
	/// Example: skill 3 of 5, suit 0 of 2, full suit worn: 3 &lt; 7, so a count at or above the
	/// price of level 3 returns true.
	/// </summary>
	public bool EquipRedPoint {
		get {
			List<EquipInfo> curEquipInfoList = GetEquipInfo ();
			for (int i = 0; i < curEquipInfoList.Count; i++) {
				// Pieces with a negative skill id have no upgrade path and are skipped.
				if (curEquipInfoList [i].skillID < 0) {
					continue;
				}
				int totalSkillCount = GameManager.Instance.GetTotalSkillCount(curEquipInfoList[i].skillID);
				int needPrice=GetEquipSkillPrice(curEquipInfoList[i].curSkillLevel+curEquipInfoList[i].curSuitLevel);
				if (curEquipInfoList [i].suitID >= 0) {
					if (IsEquipAllSuit (curEquipInfoList [i].suitID)) {
						if ((curEquipInfoList [i].curSkillLevel + curEquipInfoList [i].curSuitLevel) < (curEquipInfoList [i].maxSkillLevel + curEquipInfoList [i].maxSuitLevel)
						    && totalSkillCount >= needPrice) {
							return true;
						}
					} else {
						if (curEquipInfoList [i].curSkillLevel < curEquipInfoList [i].maxSkillLevel 
							&& totalSkillCount >= needPrice) {
							return true;
						}
					}
				} else {
					if (curEquipInfoList [i].curSkillLevel < curEquipInfoList [i].maxSkillLevel 
						&& totalSkillCount >= needPrice) {
						return true;
					}
				}
			}
			return false;
		}
	}


	//=================初始化数据=====================//

	//初始化装备技能数据
	void InitEquipSkillData()
	{
		List<EquipSkillInfo> equipSkillData = new List<EquipSkillInfo>();
		TextAsset ta= Resources.Load ("Data/EquipSkillInfo") as TextAsset;

		if (ta == null) {
			MyDebug.LogYellow ("Load File Error!");
			return;
		}
		equipSkillData=JsonHelper.FromJson<EquipSkillInfo> (ta.text);
		equipSkillInfoList = new List<List<float>> ();
		for (int i = 0; i < equipSkillData.Count; i++) {
			List<float> item = new List<float> ();
			item.Add (equipSkillData [i].doubleGoldTime);
			item.Add (equipSkillData [i].doubleScoreTime);
			item.Add (equipSkillData [i].invincibleTime);
			item.Add (equipSkillData [i].magnetTime);
			item.Add (equipSkillData [i].flyTime);
			// The price goes in the last slot so GetEquipSkillPrice can read it from the end of
			// the row.
			item.Add ((float)equipSkillData [i].price);
			equipSkillInfoList.Add (item);
		}
	}

	//初始化装备基础数据
	void InitEquipBaseData()
	{
		TextAsset ta= Resources.Load ("Data/EquipInfo") as TextAsset;
		if (ta == null) {
			MyDebug.LogYellow ("Load File Error!");
			return;
		}
		equipInfo=ta.text;
	}

	UnityEngine.Object GetEquipResource(int id)
	{
		UnityEngine.Object obj = null;
		if (equipResource.ContainsKey (id)) {
			obj = equipResource [id];
		} else {
			// Whatever Resources.Load returns, including null for a missing path, is cached, so
			// the same id is never loaded twice.
			obj = Resources.Load (equipDir + id.ToString ());
			equipResource.Add (id, obj);
		}
		return obj;
	}
		
	//=================装备外观==========================//
	//移除装备
	public void RemoveAllEquip(GameObject role)
	{
		// Matches the "Equip_" names given by EquipAll and EquipSingle; Unity destroys these
		// objects at the end of the frame, not at once.
		List<GameObject> equipObjectList=CommonTool.GetGameObjectsContainName(role,"Equip_");
		if (equipObjectList.Count != 0) {
			for (int i = 0; i < equipObjectList.Count; i++) {
				GameObject.Destroy (equipObjectList [i]);
			}
		}
	}

	//出战装备
	public void EquipAll(GameObject role)
	{
		// Without a "Root_ALL" child, no equipment is created.
		Transform root = role.transform.Find ("Root_ALL");
		if (!root) {
			return;
		}
		List<EquipInfo> curEquipInfoList = GetEquipInfo ();
		for (int i = 0; i < curEquipInfoList.Count; i++) {
			UnityEngine.Object prefab=GetEquipResource (curEquipInfoList [i].equipID);
			// One model per equipped piece, parented to the role and named "Equip_" plus its id so
			// RemoveAllEquip can find it; its skinned mesh is passed to CommonTool.ApplyBones with
			// the skeleton root.
			GameObject equipObject = GameObject.Instantiate (prefab,role.transform) as GameObject;
			equipObject.name = "Equip_" + curEquipInfoList [i].equipID;
			SkinnedMeshRenderer meshRenderer = equipObject.GetComponentInChildren<SkinnedMeshRenderer> ();
			if (meshRenderer) {
				CommonTool.ApplyBones (meshRenderer, root);
			}
		}
	}

	//装备单个装备
	public GameObject EquipSingle(GameObject role,int id)
	{
		Transform root = role.transform.Find ("Root_ALL");
		if (!root) {
			return null;
		}
		UnityEngine.Object prefab=GetEquipResource (id);
		GameObject equipObject = GameObject.Instantiate (prefab,role.transform) as GameObject;
		equipObject.name = "Equip_" + id;
		SkinnedMeshRenderer meshRenderer = equipObject.GetComponentInChildren<SkinnedMeshRenderer> ();
		if (meshRenderer) {
			CommonTool.ApplyBones (meshRenderer, root);
		}
		return equipObject;
	}

	//==================装备数据获取======================//
	public List<float> GetEquipSkillInfo(int level)
	{
		// level is a list index, so level 0 is the first row; an index past the end of the table
		// throws ArgumentOutOfRangeException.
		return equipSkillInfoList [level];
	}

	public int GetEquipSkillPrice(int level)
	{
		List<float> item = equipSkillInfoList [level];
		// Reads the price stored as the last float of the row and truncates it to an int.
		return (int)item [item.Count - 1];
	}

	public List<EquipInfo> GetSuitInfo(int suitID)
	{
		return equipInfoList.FindAll (x => x.suitID == suitID);
	}

	public EquipInfo GetEquipInfo(int id)
	{
		return equipInfoList.Find (x => x.equipID == id);
	}

	public EquipInfo GetEquipInfo(ItemClipID id)
	{
		return equipInfoList.Find (x => x.isEquip && x.skillID == (int)id);
	}

	public List<EquipInfo> GetEquipInfo()
	{
		return equipInfoList.FindAll (x => x.isEquip);
	}

	public List<EquipInfo> GetEquipInfoByType(int type)
	{
		// The type is the hundreds part of the id, so equipID 305 falls under type 3.
		return equipInfoList.FindAll (x => x.equipID/100==type);
	}

	//判断是否已经拥有并装备整套装备
	public bool IsEquipAllSuit(int suitID)
	{
		// A full suit needs at least five unlocked skill pieces of this suit, exactly five skill
		// pieces equipped, and every equipped one belonging to the suit; a negative suit id never
		// counts as a suit.
		if (suitID < 0) {
			return false;
		}
		List<EquipInfo> list;
		list=equipInfoList.FindAll(x=>x.unlock && x.suitID == suitID && x.skillID>=0);
		if (list == null || list.Count < 5) {
			MyDebug.LogGreen ("Do Not Own All Suit!");
			return false;
		}
		list=equipInfoList.FindAll(x=>x.isEquip && x.skillID>=0);
		if (list == null || list.Count != 5) {
			MyDebug.LogYellow ("list == null || list.Count != 5");
			return false;
		}
		for (int i = 0; i < list.Count; i++) {
			if (suitID != list [i].suitID) {
				return false;
			}
		}
		return true;
	}

	//==================装备数据初始化和修改======================//
	public void InitEquipData(List<CurEquipInfo> curInfoList)
	{
		//获取装备大表数据
		equipInfoList=JsonHelper.FromJson<EquipInfo>(equipInfo);
		//若当前装备数据为空，则保持初始数据不变
		if (curInfoList == null) {
			// The table was just parsed again, so with no saved data any earlier merge is gone and
			// the defaults stand.
			return;
		}
		//若当前装备数据不为空 则根据当前装备数据来更新数据
		for (int i = 0; i < curInfoList.Count; i++) {
			//找到大表中与当前装备ID相同的数据
			EquipInfo equip = equipInfoList.Find (x => x.equipID == curInfoList [i].equipID);
			if (equip == null) {
				continue;
			}
			// A saved entry marks the piece unlocked and sets its equipped flag; each level keeps
			// the higher of the table default and the saved value, so saved data can raise a level
			// but never lower it.
			equip.unlock = true;
			equip.isEquip = curInfoList [i].isEquip;
			equip.curSkillLevel = Mathf.Max (equip.curSkillLevel,curInfoList[i].curSkillLevel);
			equip.curSuitLevel = Mathf.Max (equip.curSuitLevel, curInfoList [i].curSuitLevel);
		}
	}

}


[Serializable]
public class EquipInfo
{
	public int equipID;
	public string name;
	public string icon;
	public int skillID;
	public int curSkillLevel;
	public int maxSkillLevel;
	public int suitID;
	public int curSuitLevel;
	public int maxSuitLevel;
	public int price;
	public int priceType;
	public string suitName;
	public bool unlock;
	public bool isEquip;
}

[Serializable]
public class EquipSkillInfo
{
	public int level;
	public float doubleGoldTime;
	public float doubleScoreTime;
	public float invincibleTime;
	public float magnetTime;
	public float flyTime;
	public int price;
}
