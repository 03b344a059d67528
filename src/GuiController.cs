/*
 * Manages the UI: one current page under a canvas root that persists across scenes, a stack of
 * earlier page ids for going back, overlays such as tips and rewards, and the save-failure screen.
 * Prefab paths are registered in the constructor, and each prefab is loaded on first use and then
 * cached. OnStart must run before anything that instantiates UI, because it creates the root that
 * every page is parented to.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;

public class GuiController
{
	private static GuiController instance = null;

	//保存类页码及对应类预制体路径的字典
	Dictionary<GuiFrameID,string> guiFrameDict;
	//保存类预制体资源
	Dictionary<GuiFrameID,UnityEngine.Object> frameResourceDict;
	//保存类物体及其对应类预制体路径的字典，比如道具类物体和路径
	Dictionary<string,string> guiItemDict;
	//保存类物体资源
	Dictionary<string,UnityEngine.Object> itemResourceDict;

	//根节点
	GameObject root;
	//当前页
	GameObject curWrapper;
	//存档失败页
	SaveFailFrameWrapper saveFailFrameWrapper;
	//页码栈
	Stack<GuiFrameID> guiFrameIDStack;

	private GuiController()
	{
		guiFrameDict = new Dictionary<GuiFrameID, string> ();
		frameResourceDict = new Dictionary<GuiFrameID, UnityEngine.Object> ();
		guiItemDict = new Dictionary<string, string> ();
		itemResourceDict = new Dictionary<string, UnityEngine.Object> ();
		guiFrameIDStack = new Stack<GuiFrameID> ();

		InitGuiData ();

	}

	public static GuiController Instance {
		get {
			return instance != null ? instance : (instance = new GuiController ());
		}
	}

	public GameObject CurWrapper
	{
		get{ return curWrapper;}
	}

	//初始化Gui，分别保存路径与资源
	void InitGuiData()
	{
		guiFrameDict.Add (GuiFrameID.LoginFrameWrapper, "GUI/GuiWrapper/LoginFrameWrapper");
		guiFrameDict.Add (GuiFrameID.LoadingFrameWrapper, "GUI/GuiWrapper/LoadingFrameWrapper");
		guiFrameDict.Add (GuiFrameID.MainFrameWrapper, "GUI/GuiWrapper/MainFrameWrapper");
		guiFrameDict.Add (GuiFrameID.RunFrameWrapper, "GUI/GuiWrapper/RunFrameWrapper");
		guiFrameDict.Add (GuiFrameID.ResultFrameWrapper, "GUI/GuiWrapper/ResultFrameWrapper");
		guiFrameDict.Add (GuiFrameID.GrowUpFrameWrapper, "GUI/GuiWrapper/GrowUpFrameWrapper");
		guiFrameDict.Add (GuiFrameID.ShopFrameWrapper, "GUI/GuiWrapper/ShopFrameWrapper");
		guiFrameDict.Add (GuiFrameID.PlaygroundFrameWrapper, "GUI/GuiWrapper/PlaygroundFrameWrapper");
		guiFrameDict.Add (GuiFrameID.PrepareFrameWrapper, "GUI/GuiWrapper/PrepareFrameWrapper");
		guiFrameDict.Add (GuiFrameID.SaveFailFrameWrapper, "GUI/GuiWrapper/SaveFailFrameWrapper");
		guiFrameDict.Add (GuiFrameID.FittingRoomFrameWrapper, "GUI/GuiWrapper/FittingRoomFrameWrapper");
		guiFrameDict.Add (GuiFrameID.CommonTipFrameWrapper, "GUI/GuiWrapper/CommonTipFrameWrapper");
		guiFrameDict.Add (GuiFrameID.SkyFrameWrapper, "GUI/GuiWrapper/SkyFrameWrapper");
		guiFrameDict.Add (GuiFrameID.RewardFrameWrapper, "GUI/GuiWrapper/RewardFrameWrapper");


		guiItemDict.Add ("DiamondItem", "GUI/GuiItem/DiamondItem");
		guiItemDict.Add ("GoldItem", "GUI/GuiItem/GoldItem");
		guiItemDict.Add ("PropItem", "GUI/GuiItem/PropItem");
		guiItemDict.Add ("MissionItem", "GUI/GuiItem/MissionItem");
		guiItemDict.Add ("EquipItem", "GUI/GuiItem/EquipItem");
		guiItemDict.Add ("PetItem", "GUI/GuiItem/PetItem");
		guiItemDict.Add ("EquipTipItem", "GUI/GuiItem/EquipTipItem");
		guiItemDict.Add ("Equip", "GUI/GuiItem/Equip");
		guiItemDict.Add ("RewardItem", "GUI/GuiItem/RewardItem");
	}

	//获得页面物体资源
	public UnityEngine.Object GetGuiItem(string name)
	{
		UnityEngine.Object obj = null;
		if (itemResourceDict.ContainsKey(name)) {
			obj = itemResourceDict[name];
		} else {
			// A name not registered in InitGuiData throws KeyNotFoundException; a null load result
			// is cached as it is.
			obj = Resources.Load (guiItemDict[name]);
			itemResourceDict.Add(name, obj);
		}
		return obj;
	}

	//获得页面资源
	UnityEngine.Object GetGuiFrame(GuiFrameID id)
	{
		UnityEngine.Object obj = null;
		if (frameResourceDict.ContainsKey(id)) {
			obj = frameResourceDict[id];
		} else {
			obj = Resources.Load (guiFrameDict[id]);
			frameResourceDict.Add (id, obj);
		}
		return obj;
	}

	//页面控制器运行
	public void OnStart()
	{
		//生成UIRootCanvas
		root = GameObject.Instantiate (Resources.Load("System/UIRoot")) as GameObject;
		Canvas canvas = root.GetComponent<Canvas> ();
		// The canvas renders through the camera that is the first child of GameManager.
		canvas.worldCamera = GameManager.Instance.transform.GetChild (0).GetComponent<Camera> ();
		//生成事件系统
		GameObject eventSystem=GameObject.Instantiate (Resources.Load ("System/EventSystem"))as GameObject;
		//保证UI根节点与事件系统于切换场景中不被摧毁
		GameObject.DontDestroyOnLoad (root);
		// Both objects survive scene loads, so the root held here stays usable after a scene
		// change.
		GameObject.DontDestroyOnLoad (eventSystem);
	}

	//清除栈
	public void ClearIDStack()
	{
		guiFrameIDStack.Clear ();
	}

	//清空所有的UI物体和栈
	public void ClearUI()
	{
		// Also clears the back stack, so navigation starts over from the next page; a save-failure
		// screen under the root is destroyed too (the game it paused runs again), and a later
		// failure builds a new one.
		ClearIDStack ();
		curWrapper = null;
		if (saveFailFrameWrapper) {
			Time.timeScale = 1;
		}
		for (int i = root.transform.childCount - 1; i >= 0; i--) {
			Debug.Log ("clear.........."+root.transform.GetChild (i).name);
			GameObject.Destroy (root.transform.GetChild (i).gameObject);
		}
	}

	//切换页面
	public void SwitchWrapper(GuiFrameID targetID=GuiFrameID.Null)
	{
		//若目标页面为空，则将栈顶的帧设为目标帧
		if (targetID == GuiFrameID.Null) {
			// With no id, this goes back: the previous id is popped and the current page is not
			// pushed, so the stack shrinks. Example: going from Main to Shop pushes Main;
			// SwitchWrapper() then pops Main and shows it, leaving the stack empty. Popping an
			// empty stack throws InvalidOperationException.
			targetID = guiFrameIDStack.Pop ();
		} else {
			//若当前预制体不为空，则将当前页码推入栈
			if (curWrapper) {
				GuiFrameWrapper wrapper = curWrapper.GetComponent<GuiFrameWrapper>();
				// The id pushed is the one on the current page's GuiFrameWrapper, so every page
				// prefab needs that component.
				guiFrameIDStack.Push (wrapper.id);
			}
		}
		//删除当前预制体
		GameObject.Destroy (curWrapper);
		//从资源中获得目标预制体并生成相应物体
		UnityEngine.Object obj = GetGuiFrame (targetID);
		if (obj == null) {
			MyDebug.LogYellow ("Can not load reousce:" + targetID);
			return;
		}
		// The new page becomes curWrapper; overlays added elsewhere are not tracked here.
		curWrapper=GameObject.Instantiate(obj,root.transform) as GameObject;
	}

	//获得目标页面
	public GuiFrameID GetTargetGuiFrameID()
	{
		// Reads the previous page id without removing it; throws on an empty stack.
		return guiFrameIDStack.Peek ();
	}

	//增加页面
	public void AddWrapper(GuiFrameID id)
	{
		UnityEngine.Object obj=GetGuiFrame (id);
		// Adds an overlay on top of the current page; neither curWrapper nor the stack changes.
		GameObject.Instantiate (obj,root.transform);
	}

	public bool IsWrapperActive(GuiFrameID id)
	{
		// Only the current page counts; overlays from AddWrapper or the tip methods never match.
		GuiFrameWrapper wrapper = curWrapper ? curWrapper.GetComponent<GuiFrameWrapper> () : null;
		if (wrapper) {
			return wrapper.id == id;
		}
		return false;
	}

	//进入倒计时状态
	public void StartCountDown(float total,ItemClipID id)
	{
		// Does nothing unless the current page has a RunFrameWrapper.
		RunFrameWrapper wrapper=curWrapper ? curWrapper.GetComponent<RunFrameWrapper> () : null;
		if (wrapper) {
			wrapper.InitCountDown (total,id);
		}
	}

	//生成提示UI
	public void ShowCommonTip(string message,bool isSingle,System.Action actionConfirm=null,System.Action actionCancel=null)
	{
		// Each call adds a new tip under the root, so several tips can be open at once.
		UnityEngine.Object obj=GetGuiFrame (GuiFrameID.CommonTipFrameWrapper);
		GameObject prefab = GameObject.Instantiate (obj, root.transform) as GameObject;
		CommonTipFrameWrapper wrapper = prefab.GetComponent<CommonTipFrameWrapper> ();
		if (wrapper) {
			wrapper.InitCommonTip (message,isSingle, actionConfirm, actionCancel);
		}
	}

	public void ShowCommonTip(string message)
	{
		UnityEngine.Object obj=GetGuiFrame (GuiFrameID.CommonTipFrameWrapper);
		GameObject prefab = GameObject.Instantiate (obj, root.transform) as GameObject;
		CommonTipFrameWrapper wrapper = prefab.GetComponent<CommonTipFrameWrapper> ();
		if (wrapper) {
			wrapper.InitCommonTip (message);
		}
	}

	public void ShowRewardTip(List<Reward> rewards,BoxType type)
	{
		UnityEngine.Object obj=GetGuiFrame (GuiFrameID.RewardFrameWrapper);
		GameObject prefab = GameObject.Instantiate (obj, root.transform) as GameObject;
		RewardFrameWrapper wrapper = prefab.GetComponent<RewardFrameWrapper> ();
		if (wrapper) {
			wrapper.InitReward (rewards,type,true);
		}
	}

	//显示或关闭存档失败页
	public void ShowSaveFailWrapper(bool isFail)
	{
		// The first failure creates the screen and pauses the game by setting Time.timeScale to 0;
		// later failures only replay its animation. Passing false destroys the screen and sets
		// timeScale back to 1; with no screen shown, it does nothing.
		if (isFail) {
			if (saveFailFrameWrapper) {
				saveFailFrameWrapper.StartSaveFailAnimation ();
			} else {
				UnityEngine.Object obj = GetGuiFrame (GuiFrameID.SaveFailFrameWrapper);
				GameObject prefab = GameObject.Instantiate (obj, root.transform) as GameObject;
				saveFailFrameWrapper = prefab.GetComponent<SaveFailFrameWrapper> ();
				Time.timeScale = 0;
			}
		} else {
			if (saveFailFrameWrapper) {
				GameObject.Destroy (saveFailFrameWrapper.gameObject);
				Time.timeScale = 1;
			}
		}

	}
}
