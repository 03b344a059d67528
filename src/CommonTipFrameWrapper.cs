/*
 * Shows a tip popup in one of two layouts: a message with one or two buttons, or a message with no
 * buttons that fades away by itself. A caller picks the layout by which InitCommonTip overload it
 * calls, and each overload sets the frame id, builds the GUI and then switches the two content
 * backgrounds. In the button layout, OnButtonClick runs the stored callback, destroys the popup
 * and plays a sound. In the buttonless layout, the AutoDestroy coroutine waits, fades the
 * background and text together and then destroys the object.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CommonTipFrameWrapper : GuiFrameWrapper
{
    /// <summary>
    /// Only the two-button form of InitCommonTip stores these callbacks; both stay null if it is
    /// never called that way.
    /// </summary>
    System.Action actionConfirm;
    System.Action actionCancel;

    GameObject commonTipContentBgWithBtn;
    GameObject commonTipContentBgWithoutBtn;
    GameObject singleConfirmBtn;
    GameObject doubleConfirmBtn;
    GameObject doubleCancelBtn;

    Text commonTipWithBtn_Text;
    Text commonTipWithoutBtn_Text;

    protected override void OnStart(System.Collections.Generic.Dictionary<string, UnityEngine.GameObject> gameObjectDict)
    {
        commonTipContentBgWithBtn = gameObjectDict["CommonTipContentBgWithBtn"];
        commonTipContentBgWithoutBtn = gameObjectDict["CommonTipContentBgWithoutBtn"];
        singleConfirmBtn = gameObjectDict["SingleConfirmBtn"];
        doubleConfirmBtn = gameObjectDict["DoubleConfirmBtn"];
        doubleCancelBtn = gameObjectDict["DoubleCancelBtn"];

        commonTipWithBtn_Text = gameObjectDict["CommonTipWithBtn_Text"].GetComponent<Text>();
        commonTipWithoutBtn_Text = gameObjectDict["CommonTipWithoutBtn_Text"].GetComponent<Text>();
    }

    //文本
    protected override void OnShowTextAndImage(System.Collections.Generic.Dictionary<string, UnityEngine.GameObject> gameObjectDict)
    {
        Text singleConfirmBtnText = gameObjectDict["SingleConfirmBtn_Text"].GetComponent<Text>();
        Text doubleConfirmBtnText = gameObjectDict["DoubleConfirmBtn_Text"].GetComponent<Text>();
        Text doubleCancelBtnText = gameObjectDict["DoubleCancelBtn_Text"].GetComponent<Text>();

        GameManager.Instance.InitText(singleConfirmBtnText, "Text_00017");
        GameManager.Instance.InitText(doubleConfirmBtnText, "Text_00017");
        GameManager.Instance.InitText(doubleCancelBtnText, "Text_00016");
    }

    //按钮操作
    protected override void OnButtonClick(Button btn)
    {
        base.OnButtonClick(btn);
        // Keeps one sound per click: the cancel path plays the back sound, and every other path,
        // including unknown buttons, plays the click sound below.
        bool isBackMusic = false;
        switch (btn.name)
        {
            // The single button shares the cancel path, so in single mode it runs actionCancel,
            // which InitCommonTip only assigns when isSingle is false.
            case "SingleConfirmBtn":
            case "DoubleCancelBtn":
                {
                    if (actionCancel != null) actionCancel();
                    // Unity's Destroy is deferred to the end of the frame, so the sound call after
                    // it still runs.
                    Destroy(gameObject);
                    GameManager.Instance.PlaySound(AudioID.Back);
                    isBackMusic = true;
                }
                break;
            case "DoubleConfirmBtn":
                {
                    if (actionConfirm != null) actionConfirm();
                    Destroy(gameObject);
                }
                break;
            default:
                MyDebug.LogYellow("Can not find Button: " + btn.name);
                break;
        }

        if (!isBackMusic)
        {
            GameManager.Instance.PlaySound(AudioID.ClickButton);
        }
    }

    /// <summary>
    /// Reads the GameObject and Text fields that OnStart fills from the dictionary, so those must
    /// be set by the time InitGui returns.
    /// </summary>
    public void InitCommonTip(string message, bool isSingle, System.Action actionConfirm = null, System.Action actionCancel = null)
    {
        id = GuiFrameID.CommonTipFrameWrapper;
        InitGui();

        commonTipContentBgWithBtn.SetActive(true);
        commonTipContentBgWithoutBtn.SetActive(false);

        singleConfirmBtn.SetActive(isSingle);
        doubleConfirmBtn.SetActive(!isSingle);
        doubleCancelBtn.SetActive(!isSingle);
        GameManager.Instance.InitText(commonTipWithBtn_Text, message);

        if (!isSingle)
        {
            this.actionConfirm = actionConfirm;
            this.actionCancel = actionCancel;
        }
    }

    public void InitCommonTip(string message)
    {
        id = GuiFrameID.CommonTipFrameWrapper;
        InitGui();

        commonTipContentBgWithBtn.SetActive(false);
        commonTipContentBgWithoutBtn.SetActive(true);
        GameManager.Instance.InitText(commonTipWithoutBtn_Text, message);

        // Only this overload starts the fade; the button layout stays open until a button is
        // clicked.
        StartCoroutine(AutoDestroy());
    }

    IEnumerator AutoDestroy()
    {
        //时间静止
        yield return new WaitForSecondsRealtime(0.5f);
        float time = 0;
        Image img = commonTipContentBgWithoutBtn.GetComponent<Image>();
        Color color = Color.white;
        while (time < 0.5f)
        {
            time += Time.unscaledDeltaTime;
            // Time is doubled so the fade lasts 0.5 s: at time 0.25 the alpha is 0.5. Lerp clamps
            // t, so the last frame reaches alpha 0. Starting from Color.white also resets the RGB
            // tint of both image and text.
            color.a = Mathf.Lerp(1, 0, time * 2);
            img.color = color;
            commonTipWithoutBtn_Text.color = color;
            yield return null;
        }
        Destroy(this.gameObject);
    }

}
