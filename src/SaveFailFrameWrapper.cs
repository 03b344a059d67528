/*
 * Shows a save-failure panel whose background pops in by scaling from zero to full size. Start
 * sets the frame id, builds the GUI and starts the pop-in. OnStart caches the background and
 * OnShowTextAndImage fills two labels. The one known button calls GameManager.SaveRecord.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class SaveFailFrameWrapper : GuiFrameWrapper
{
    GameObject saveFailContentBg;

    private void Start()
    {
        this.id = GuiFrameID.SaveFailFrameWrapper;

        this.InitGui();
        this.StartSaveFailAnimation();
    }

    protected override void OnStart(Dictionary<string, GameObject> gameObjectDict)
    {
        this.saveFailContentBg = gameObjectDict["SaveFailContentBg"];
    }

    protected override void OnShowTextAndImage(Dictionary<string, GameObject> gameObjectDict)
    {
        Text saveFailContentText = gameObjectDict["SaveFailContentText"].GetComponent<Text>();
        Text saveFailBtn_Text = gameObjectDict["SaveFailBtn_Text"].GetComponent<Text>();

        GameManager.Instance.InitText(saveFailContentText, "Text_00025");
        GameManager.Instance.InitText(saveFailBtn_Text, "Text_00010");
    }

    protected override void OnButtonClick(Button btn)
    {
        base.OnButtonClick(btn);

        switch (btn.name)
        {
            case "SaveFailBtn":
                GameManager.Instance.SaveRecord();
                break;
            default:
                MyDebug.LogYellow("Can not find Button: " + btn.name);
                break;
        }

        GameManager.Instance.PlaySound(AudioID.ClickButton);
    }

    public void StartSaveFailAnimation()
    {
        // Stopping by name before starting by name restarts the pop-in from zero, so two copies
        // never fight over the scale.
        this.StopCoroutine("StartAnimation");
        this.StartCoroutine("StartAnimation");
    }

    IEnumerator StartAnimation()
    {
        yield return null;

        this.saveFailContentBg.transform.localScale = Vector3.zero;

        float moveTime = 0;
        while (moveTime < 0.25f)
        {
            // Unscaled time lets the pop-in run even while Time.timeScale is 0; after 0.1 s the
            // scale is Lerp(0, 1, 0.4) = 0.4.
            moveTime += Time.unscaledDeltaTime;
            this.saveFailContentBg.transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, moveTime * 4);
            yield return null;
        }

        this.saveFailContentBg.transform.localScale = Vector3.one;
    }
}
