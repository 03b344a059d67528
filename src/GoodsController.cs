/*
 * Loads the goods table from bundled JSON when the singleton is first used and looks goods up by
 * id; Goods and Reward are serializable records, one for a good and one for an id with a count.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class GoodsController
{
	private static GoodsController instance = null;

	List<Goods> goodsList;

	private GoodsController()
	{
		InitGoodsData ();
	}

	public static GoodsController Instance {
		get {
			return instance != null ? instance : (instance = new GoodsController ());
		}
	}

	void InitGoodsData()
	{
		TextAsset ta = Resources.Load("Data/GoodsInfo") as TextAsset;
		if (ta == null) {
			MyDebug.LogYellow ("Load File Error!");
			return;
		}
		goodsList=JsonHelper.FromJson<Goods>(ta.text);
	}

	public Goods GetGoods(int id)
	{
		// Returns null when no good has this id.
		return goodsList.Find (x => x.id == id);
	}
}

[System.Serializable]
public class Goods
{
    public int id;
    public string name;
    public string icon;
}

[System.Serializable]
public class Reward
{
	public int id;
	public int count;

	public Reward()
	{
	}

	public Reward(int id,int count)
	{
		this.id = id;
		this.count = count;
	}

}
