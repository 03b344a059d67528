/*
 * Shows the end-of-run result. ProcessResult first applies the total score and gold percentage
 * bonuses to GameManager's values and adds the gold to the total. Start then fills the labels from
 * the boosted values, spawns the current role model in a win pose and sets up its camera. A
 * finished ad adds the run's gold to the total once more, which doubles the reward. The role model
 * and camera objects from Start are destroyed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using System.Collections.Generic;

public class ResultFrameWrapper : GuiFrameWrapper
{
    /// <summary>
    /// Each is the sum of the base coefficient and the prop coefficient, in percent, as set by
    /// ProcessResult.
    /// </summary>
    int totalScoreCoefficient;
    int totalGoldCoefficient;

    //GameObject
    GameObject advContentBg;
    GameObject resultTreasureBoxBg;
    GameObject curRole;
    GameObject roleCamera;

    //Text
    Text resultScore;
    Text resultScoreCoefficient_Text;
    Text resultGold;
    Text resultGoldCoefficient_Text;
    Text advResultText;
    Text resultTreasureBoxTitle;

    //Button
    Button advConfirmBtn;

    //Vector3
    Vector3 resultRolePos = new Vector3(0, -200.8f, 1.7f);

    //ID
    readonly int aniStatus_Hash = Animator.StringToHash("AniStatus");

    void Start()
    {
        id = GuiFrameID.ResultFrameWrapper;
        InitGui();

        // Must run before the labels below, because they show the already boosted score and gold.
        ProcessResult();

        //结算界面
        resultScore.text = ((int)GameManager.Instance.score).ToString();
        resultScoreCoefficient_Text.text = "+" + totalScoreCoefficient + "%";
        resultGold.text = GameManager.Instance.gold.ToString("f0");
        resultGoldCoefficient_Text.text = "+" + totalGoldCoefficient + "%";
        // Label for the ad offer; for example, gold of 240 reads "240 x 2".
        advResultText.text = GameManager.Instance.gold + " x 2";

        //玩家跑步模型
        curRole = Instantiate(GameManager.Instance.GetCurRoleModel(), resultRolePos, Quaternion.Euler(new Vector3(0, 180, 0))) as GameObject;
        GameManager.Instance.EquipAll(curRole);

        Animator anim = curRole.GetComponent<Animator>();
        if (anim)
        {
            anim.SetInteger(aniStatus_Hash, (int)AniStatus.Win01);
        }

        //摄像机位置
        roleCamera = GameManager.Instance.InitResultRoleCamera();

        //广告观看按钮
        advConfirmBtn.interactable = GameManager.Instance.IsAdsReady;

        bool isTreasureBox = GameManager.Instance.IsTreasureBox;
        bool isTreasureBoxReceived = GameManager.Instance.IsTreasureBoxReceived;
        resultTreasureBoxBg.SetActive(isTreasureBox);
        if (isTreasureBoxReceived)
        {
            GameManager.Instance.InitText(resultTreasureBoxTitle, "Text_00090");
        }
        else
        {
            GameManager.Instance.InitText(resultTreasureBoxTitle, "Text_00091");
        }
        // White when the box was received, light grey otherwise.
        resultTreasureBoxTitle.color = isTreasureBoxReceived ? Color.white : new Color(206f / 255f, 206f / 255f, 206f / 255f);

        GameManager.Instance.PlaySound(AudioID.ResultMusicEffect);
    }

    void OnDestroy()
    {
        Destroy(curRole);
        Destroy(roleCamera);
    }

    protected override void OnStart(Dictionary<string, GameObject> gameObjectDict)
    {
        //GaueObject
        advContentBg = gameObjectDict["AdvContentBg"];
        resultTreasureBoxBg = gameObjectDict["ResultTreasureBoxBg"];

        //Text
        resultScore = gameObjectDict["ResultScore"].GetComponent<Text>();
        resultScoreCoefficient_Text = gameObjectDict["ResultScoreCoefficient_Text"].GetComponent<Text>();
        resultGold = gameObjectDict["ResultGold"].GetComponent<Text>();
        resultGoldCoefficient_Text = gameObjectDict["ResultGoldCoefficient_Text"].GetComponent<Text>();
        advResultText = gameObjectDict["AdvResultText"].GetComponent<Text>();
        resultTreasureBoxTitle = gameObjectDict["ResultTreasureBoxTitle"].GetComponent<Text>();

        advConfirmBtn = gameObjectDict["AdvConfirmBtn"].GetComponent<Button>();
    }

    protected override void OnShowTextAndImage(Dictionary<string, GameObject> gameObjectDict)
    {
        //Text
        Text advTitle = gameObjectDict["AdvTitle"].GetComponent<Text>();
        Text advCancelBtn_Text = gameObjectDict["AdvCancelBtn_Text"].GetComponent<Text>();
        Text advConfirmBtn_Text = gameObjectDict["AdvConfirmBtn_Text"].GetComponent<Text>();
        Text restartBtn_Text = gameObjectDict["RestartBtn_Text"].GetComponent<Text>();
        Text back2MainBtn_Text = gameObjectDict["Back2MainBtn_Text"].GetComponent<Text>();

        Text resultContentTitle = gameObjectDict["ResultContentTitle"].GetComponent<Text>();
        Text resultScoreCoefficient = gameObjectDict["ResultScoreCoefficient"].GetComponent<Text>();
        Text resultGoldCoefficient = gameObjectDict["ResultGoldCoefficient"].GetComponent<Text>();
        Text advTip = gameObjectDict["AdvTip"].GetComponent<Text>();

        GameManager.Instance.InitText(advTitle, "Text_00086");
        GameManager.Instance.InitText(advCancelBtn_Text, "Text_00085");
        GameManager.Instance.InitText(advConfirmBtn_Text, "Text_00084");
        GameManager.Instance.InitText(restartBtn_Text, "Text_00087");
        GameManager.Instance.InitText(back2MainBtn_Text, "Text_00088");
        GameManager.Instance.InitText(resultContentTitle, "Text_00089");
        GameManager.Instance.InitText(resultScoreCoefficient, "Text_00048");
        GameManager.Instance.InitText(resultGoldCoefficient, "Text_00049");
        GameManager.Instance.InitText(advTip, "Text_00094");
    }

    protected override void OnButtonClick(Button btn)
    {
        base.OnButtonClick(btn);

        bool isPlaySound = false;
        switch (btn.name)
        {
            case "RestartBtn":
                GameManager.Instance.SwitchWrapper(GuiFrameID.RunFrameWrapper);
                break;

            case "Back2MainBtn":
                GameManager.Instance.GoToPlayground(false);
                GameManager.Instance.PlaySound(AudioID.Back);
                isPlaySound = true;
                break;

            case "AdvCancelBtn":
                advContentBg.SetActive(false);
                GameManager.Instance.PlaySound(AudioID.Back);
                isPlaySound = true;
                break;

            case "AdvConfirmBtn":
                // Only a finished ad pays out. TotalGold already holds this gold from
                // ProcessResult, so adding it again doubles the reward, and the label shows twice
                // the amount. Skipped or failed results leave everything unchanged.
                GameManager.Instance.ShowAd(new System.Action<ShowResult>(result =>
                {
                    if (result == ShowResult.Finished)
                    {
                        GameManager.Instance.TotalGold += GameManager.Instance.gold;
                        resultGold.text = (2 * GameManager.Instance.gold).ToString("f0");
                        advContentBg.SetActive(false);
                    }
                }));
                break;

            default:
                MyDebug.LogYellow("Can not find Button: " + btn.name);
                break;
        }

        if (!isPlaySound)
        {
            GameManager.Instance.PlaySound(AudioID.ClickButton);
        }
    }

    /// <summary>
    /// Called only from Start; running it again would apply the bonuses to values that are already
    /// boosted. For example, a score of 1000 with coefficients 10 and 5 becomes 1150, and gold of
    /// 200 with 20 percent becomes 240, which is added to TotalGold.
    /// </summary>
    void ProcessResult()
    {
        totalScoreCoefficient = GameManager.Instance.ScoreCoefficient + GameManager.Instance.PropScoreCoefficient;
        totalGoldCoefficient = GameManager.Instance.GoldCoefficient + GameManager.Instance.PropGoldCoefficient;

        GameManager.Instance.score += GameManager.Instance.score * totalScoreCoefficient / 100f;
        GameManager.Instance.gold += GameManager.Instance.gold * totalGoldCoefficient / 100;

        Debug.Log("GameManager.Instance.score ====>" + GameManager.Instance.score);

        // Assigns the boosted score truncated to an int; for example, 1150.7 becomes 1150.
        GameManager.Instance.HighestScore = (int)GameManager.Instance.score;
        GameManager.Instance.TotalGold += GameManager.Instance.gold;
    }
}
