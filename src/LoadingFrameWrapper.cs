/*
 * Drives a loading bar from GameManager's LoadingPercent and raises the loading-completed event
 * once. OnStart takes the bar and background from a name-keyed object dictionary, Start zeroes the
 * fill after InitGui, and Update eases the fill toward the percentage each frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoadingFrameWrapper : GuiFrameWrapper {
    bool isComplete = false;
    Image loadingBar;
    RectTransform loadingBg;

    #region Unity

    void Start() {
        id = GuiFrameID.LoadingFrameWrapper;
        this.InitGui();
        this.InitBgImage();
        this.loadingBar.fillAmount = 0;

        this.isComplete = false;
    }

    void Update() {
        this.loadingBar.fillAmount = Mathf.Lerp(this.loadingBar.fillAmount, GameManager.Instance.LoadingPercent / 100.0f, 3.0f * Time.deltaTime);
        // Fires only once, when the percent equals exactly 100.
        if (!this.isComplete && GameManager.Instance.LoadingPercent == 100) {
            this.isComplete = true;
            GameManager.Instance.onLoadingCompleted.Invoke();
        }
    }
    #endregion
    protected override void OnStart(Dictionary<string, GameObject> gameObjectDict) {
        this.loadingBar = gameObjectDict["LoadingBar"].GetComponent<Image>();
        this.loadingBg = gameObjectDict["LoadingBg"].GetComponent<RectTransform>();
    }

    private void InitBgImage() {
    }
}
