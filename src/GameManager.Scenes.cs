/*
 * Loads the parkour, race and playground scenes as coroutines that yield one frame at a time until
 * the load is done, then set each scene up. Parkour and race show the loading page and take
 * TrackController.Instance as patternCtrl. The playground shows the loading page only when not
 * arriving from login, then switches the playground model. When the playground starts, the main
 * camera hides the Player and Equip layers; ShowPlayer restores them half a second later and opens
 * the main page.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
// 游戏管理总类 - 场景切换模块
public partial class GameManager {
    /// <summary>
    /// 协程 - 加载场景（跑酷）
    /// </summary>
    /// <returns></returns>
    private IEnumerator InitParkour() {
        AsyncOperation async = SceneManager.LoadSceneAsync("SceneParkour");
        async.allowSceneActivation = true;
        while (!async.isDone) {
            yield return null;
        }
        LoadingPercent = 0;
        //进入场景启动Loading界面
        SwitchWrapper(GuiFrameID.LoadingFrameWrapper);
        // SwitchTrackTheme relies on patternCtrl, so it should be called only after one of these
        // loads has finished.
        patternCtrl = TrackController.Instance;
    }

    /// <summary>
    /// 切换街道为不同主题
    /// </summary>
    /// <param name="themeId">节点中对应的index</param>
    public void SwitchTrackTheme(int themeId) {
        patternCtrl.SwitchTrackTheme(themeId);
    }

    // 协程 - 加载场景
    private IEnumerator InitRace() {
        AsyncOperation async = SceneManager.LoadSceneAsync("SceneRace");
        async.allowSceneActivation = true;
        while (!async.isDone) {
            yield return null;
        }
        SwitchWrapper(GuiFrameID.LoadingFrameWrapper);
        LoadingPercent = 0;
        patternCtrl = TrackController.Instance;
    }

    private bool isPetUnlock(int id) {
        var petInfos = userCtrl.GetAllCurPetInfo();
        // A missing pet list, or no entry with this id, counts as locked.
        if (petInfos == null) return false;
        CurPetInfo info = userCtrl.GetAllCurPetInfo().Find(i => i.id == id);
        return info != null ? info.unlock : false;
    }

    // 进入跑酷场景
    private void OnParkourInit() {
        SwitchRole();
        //初始化宠物
        UnityEngine.Object[] petPrefabs = GetAllPetModels();
        //检测是不是解锁了对应的宠物
        if (CurPetID >= 0 && CurPetID < petPrefabs.Length && isPetUnlock(CurPetID)) {
            // The pet is parented to the player so it moves with it, and sits at a fixed offset in
            // the player's local space.
            GameObject curPet = Instantiate(petPrefabs[CurPetID], playerCtrl.transform) as GameObject;
            curPet.transform.localPosition = new Vector3(0.7f,0.6f,-0.5f);
        }

        cameraCtrl.InitMainCamera();
        audioCtrl.InitBackgroundMusic();
        guiCtrl.ClearIDStack();
        SwitchWrapper(GuiFrameID.RunFrameWrapper);
    }

    // 进入漂移场景
    private void OnRaceInit() {

        cameraCtrl.InitMainCamera();
        audioCtrl.InitBackgroundMusic();
        guiCtrl.ClearUI();
    }

    // 加载游乐场场景
    // isLogin 用来判断是不是登陆进来
    private IEnumerator InitPlayground(bool isLogin) {
        AsyncOperation async = SceneManager.LoadSceneAsync("ScenePlayground");
        async.allowSceneActivation = true;
        while (!async.isDone) {
            yield return null;
        }
        LoadingPercent = 0;
        // Arriving from login skips the loading page.
        if (!isLogin) {
            //进入场景启动Loading界面
            SwitchWrapper(GuiFrameID.LoadingFrameWrapper);
        }
        SwitchPlaygroundModel();

    }

    // 游乐场初始化后相关操作
    private void OnPlaygroundStart() {
        SwitchRole();
        playerCtrl.ChangePlayerStatus(AniStatus.Idle, false);
        // 初始化相机
        cameraCtrl.InitMainCamera();
        // 摄像机暂时关闭主角显示
        MainCamera.cullingMask &= ~(1 << LayerMask.NameToLayer("Player"));
        MainCamera.cullingMask &= ~(1 << LayerMask.NameToLayer("Equip"));
        // 初始化背景音乐
        audioCtrl.InitBackgroundMusic();
        // 清除退出栈 
        guiCtrl.ClearIDStack();

        // Invoke looks the method up by its name string, so renaming ShowPlayer stops it from
        // running.
        Invoke("ShowPlayer", 0.5f);

    }
    // 调用展示玩家
    private void ShowPlayer() {
        // Setting the bits again undoes the masks cleared in OnPlaygroundStart.
        MainCamera.cullingMask |= 1 << LayerMask.NameToLayer("Player");
        MainCamera.cullingMask |= 1 << LayerMask.NameToLayer("Equip");
        SwitchWrapper(GuiFrameID.MainFrameWrapper);
    }

}
