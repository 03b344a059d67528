/*
 * Runs the login screen: it picks or registers a user ID, then chains web requests that check the
 * app version, fetch a video address, fetch server time and read the user's record, before handing
 * off to GameManager.GoToPlayground. Button handlers start the chain at CheckVersion, and each
 * step starts the next as a new coroutine. Failures in the version, user-ID, time and record steps
 * go through ShowLoginMessage, which stops all coroutines and shows the error panel. Known IDs are
 * kept in PlayerPrefs under "UserID" as a pipe-separated list with the current one first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoginFrameWrapper : GuiFrameWrapper {
    /// <summary>
    /// Latches once LoadingPercent reaches 100, so onLoadingCompleted is invoked only once; Start
    /// clears it.
    /// </summary>
    bool isComplete = false;
    /// <summary>
    /// Seconds spent waiting on the current request. Every request coroutine resets it and stops
    /// polling once it reaches one second.
    /// </summary>
    float responseTime;
    
    /// <summary>
    /// Download address taken from a failed version check by JumpToURL and opened by
    /// LoginVersionWrongBtn.
    /// </summary>
    string updateURL;

    const string versionURL = "http://www.game-server.example/runner/ver.php";
    const string userURL = "http://www.game-server.example/runner/uuid.php";
    const string timeURL = "http://www.game-server.example/runner/now.php";
    const string readURL = "http://www.game-server.example/runner/load.php";
    const string videoURL = "http://www.game-server.example/runner/video.php";

    GameObject loginErrorBg;
    GameObject loginVersionWrongBg;
    GameObject loginTip;
    GameObject loginBarFrameBg;
    GameObject loginBtn;
    GameObject switchBtn;
    GameObject registerSuccessBg;
    GameObject switchUserIDBg;

    Image loginBar;
    Text loginErrorText;
    Text registerSuccess_Text;
    RectTransform loginBg;
    InputField switchUserIDInputField;
    Dropdown switchUserDropdown;
    Toggle privacyCheck;

    GameObject enterGame;
    #region Unity

    void Start() {
        id = GuiFrameID.LoginFrameWrapper;
        this.InitGui();
        this.InitBgImage();
        // Resets both the bar and the shared percentage, so the bar starts empty and Update cannot
        // see a leftover 100 and fire completion early.
        this.loginBar.fillAmount = 0;
        GameManager.Instance.LoadingPercent = 0;
        this.isComplete = false;
    }

    void Update() {
        // Closes 3·deltaTime of the remaining gap each frame; at 60 fps that is about 5%, so with
        // the bar at 0 and the percent at 50 the first frame moves it to about 0.025.
        this.loginBar.fillAmount = Mathf.Lerp(this.loginBar.fillAmount, GameManager.Instance.LoadingPercent / 100.0f, 3.0f * Time.deltaTime);
        if (!this.isComplete && GameManager.Instance.LoadingPercent == 100) {
            this.isComplete = true;
            GameManager.Instance.onLoadingCompleted.Invoke();
        }
    }
    #endregion
    /// <summary>
    /// Caches panels and widgets by name; a name missing from the dictionary throws
    /// KeyNotFoundException, so these keys must match the names the dictionary is built with.
    /// </summary>
    protected override void OnStart(Dictionary<string, GameObject> gameObjectDict) {
        this.loginErrorBg = gameObjectDict["LoginErrorBg"];
        this.loginVersionWrongBg = gameObjectDict["LoginVersionWrongBg"];
        this.loginTip = gameObjectDict["LoginTip"];
        this.loginBarFrameBg = gameObjectDict["LoginBarFrameBg"];
        this.loginBtn = gameObjectDict["LoginBtn"];
        this.switchBtn = gameObjectDict["SwitchBtn"];
        this.registerSuccessBg = gameObjectDict["RegisterSuccessBg"];
        this.switchUserIDBg = gameObjectDict["SwitchUserIDBg"];
        this.enterGame = gameObjectDict["EnterGame"];
        
        this.loginErrorText = gameObjectDict["LoginErrorText"].GetComponent<Text>();
        this.registerSuccess_Text = gameObjectDict["RegisterSuccess_Text"].GetComponent<Text>();
        this.loginBar = gameObjectDict["LoginBar"].GetComponent<Image>();
        this.loginBg = gameObjectDict["LoginBg"].GetComponent<RectTransform>();
        this.switchUserIDInputField = gameObjectDict["SwitchUserIDInputField"].GetComponent<InputField>();
        this.switchUserDropdown = gameObjectDict["SwitchUserDropdown"].GetComponent<Dropdown>();
        // The privacy toggle is stored under the key "Toggle"; OnLoginBtn and EnterGame refuse to
        // go on while it is off.
        this.privacyCheck = gameObjectDict["Toggle"].GetComponent<Toggle>();
    }

    /// <summary>
    /// Fills labels and images through GameManager from text and image keys, with several labels
    /// sharing one key, then shows the EnterGame button.
    /// </summary>
    protected override void OnShowTextAndImage(Dictionary<string, GameObject> gameObjectDict) {
        Text loginErrorRetryBtn_Text = gameObjectDict["LoginErrorRetryBtn_Text"].GetComponent<Text>();
        Text loginVersionWrong_Text = gameObjectDict["LoginVersionWrong_Text"].GetComponent<Text>();
        Text loginVersionWrongBtn_Text = gameObjectDict["LoginVersionWrongBtn_Text"].GetComponent<Text>();
        Text loginBtn_Text = gameObjectDict["LoginBtn_Text"].GetComponent<Text>();
        Text loginBar_Text = gameObjectDict["LoginBar_Text"].GetComponent<Text>();
        Text switchBtn_Text = gameObjectDict["SwitchBtn_Text"].GetComponent<Text>();
        Text registerSuccessBtn_Text = gameObjectDict["RegisterSuccessBtn_Text"].GetComponent<Text>();
        Text RegisterTip = gameObjectDict["RegisterTip"].GetComponent<Text>();
        Text oneKetRegisterBtn_Text = gameObjectDict["OneKetRegisterBtn_Text"].GetComponent<Text>();
        Text switchLoginBtn_Text = gameObjectDict["SwitchLoginBtn_Text"].GetComponent<Text>();
        Text registerSuccessTitleText = gameObjectDict["RegisterSuccessTitle"].GetComponent<Text>();
        Text switchUserIDTitleText = gameObjectDict["SwitchUserIDTitle"].GetComponent<Text>();

        Image loginBtnImage = gameObjectDict["LoginBtn_Image"].GetComponent<Image>();
        Image switchBtnImage = gameObjectDict["SwitchBtn_Image"].GetComponent<Image>();


        GameManager.Instance.InitText(loginErrorRetryBtn_Text, "Text_00010");
        GameManager.Instance.InitText(loginVersionWrong_Text, "Text_00023");
        GameManager.Instance.InitText(loginVersionWrongBtn_Text, "Text_00024");
        GameManager.Instance.InitText(loginBtn_Text, "Text_00000");
        GameManager.Instance.InitText(switchBtn_Text, "Text_00002");
        GameManager.Instance.InitText(loginBar_Text, "Text_00005");
        GameManager.Instance.InitText(registerSuccessBtn_Text, "Text_00000");
        GameManager.Instance.InitText(RegisterTip, "Text_00160");
        GameManager.Instance.InitText(oneKetRegisterBtn_Text, "Text_00162");
        GameManager.Instance.InitText(switchLoginBtn_Text, "Text_00000");
        GameManager.Instance.InitText(registerSuccessTitleText, "Text_00163");
        GameManager.Instance.InitText(switchUserIDTitleText, "Text_00163");
        GameManager.Instance.InitImage(loginBtnImage, "Image_00300");
        GameManager.Instance.InitImage(switchBtnImage, "Image_00301");

        Image titleImage = gameObjectDict["TitleImg"].GetComponent<Image>();
        GameManager.Instance.InitImage(titleImage, "logo");

        this.enterGame.SetActive(true);
    }

    /// <summary>
    /// Dispatches on the clicked button's GameObject name after the base handling; the click sound
    /// plays for every button, including unknown names that are only logged.
    /// </summary>
    protected override void OnButtonClick(Button btn) {
        base.OnButtonClick(btn);
        switch (btn.name) {
            case "LoginErrorRetryBtn":
                // Returns from the error panel to the login buttons and zeroes LoadingPercent, so
                // the bar drains back toward empty; the user must log in again to restart the
                // chain.
                loginErrorBg.SetActive(false);
                loginBarFrameBg.SetActive(false);
                loginBtn.SetActive(true);
                switchBtn.SetActive(true);
                GameManager.Instance.LoadingPercent = 0;
                break;
            case "LoginVersionWrongBtn":
                Application.OpenURL(updateURL);
                break;
            // This panel appears after GetUserID registers an ID and has already made it
            // GameManager.UserID, so continuing here starts the chain with that ID.
            case "RegisterSuccessBtn":
                loginBarFrameBg.SetActive(true);
                registerSuccessBg.SetActive(false);
                loginBtn.SetActive(false);
                switchBtn.SetActive(false);
                this.StartCoroutine(this.CheckVersion());
                break;
            case "LoginBtn":
                this.OnLoginBtn();
                break;
            case "EnterGame":
                this.EnterGame();
                break;
            case "OneKetRegisterBtn":
                this.StartCoroutine(this.GetUserID());
                break;
            case "SwitchBtn":
                switchUserIDBg.SetActive(true);
                // The first stored ID goes into the input field, and every stored ID becomes a
                // dropdown option in stored order, so OnDropdownClick can index the stored list by
                // option. With nothing stored, the dropdown is hidden and the field is cleared.
                string str = PlayerPrefs.GetString("UserID", string.Empty);
                if (!string.IsNullOrEmpty(str)) {
                    string[] strAry = str.Split('|');
                    switchUserIDInputField.text = strAry[0];
                    switchUserDropdown.gameObject.SetActive(true);
                    switchUserDropdown.options = new List<Dropdown.OptionData>();
                    for (int i = 0; i < strAry.Length; i++) {
                        Dropdown.OptionData optionData = new Dropdown.OptionData();
                        optionData.text = strAry[i];
                        switchUserDropdown.options.Add(optionData);
                    }
                    switchUserDropdown.value = 0;
                    switchUserDropdown.RefreshShownValue();
                }
                else {
                    switchUserDropdown.gameObject.SetActive(false);
                    switchUserIDInputField.text = str;
                }
                break;
            case "CloseSwitchUserIDBg":
                this.switchUserIDBg.SetActive(false);
                break;
            case "SwitchLoginBtn":
                this.OnSwitchLoginBtn();
                break;
            default:
                MyDebug.LogYellow("Can not find Button: " + btn.name);
                break;
        }
        GameManager.Instance.PlaySound(AudioID.ClickButton);
    }

    /// <summary>
    /// Rereads the stored list and copies the entry at the selected index into the input field;
    /// this relies on the options built in the SwitchBtn case still matching the stored order.
    /// </summary>
    protected override void OnDropdownClick(Dropdown dpd) {
        base.OnDropdownClick(dpd);
        switch (dpd.name) {
            case "SwitchUserDropdown":
                string str = PlayerPrefs.GetString("UserID", string.Empty);
                string[] strAry = str.Split('|');
                switchUserIDInputField.text = strAry[dpd.value];
                break;
            default:
                MyDebug.LogYellow("Can not find Dropdown: " + dpd.name);
                break;
        }
    }

    /// <summary>
    /// Confirms a typed ID with the server before using it; an empty field only shows a tip.
    /// </summary>
    private void OnSwitchLoginBtn() {
        if (string.IsNullOrEmpty(this.switchUserIDInputField.text)) {
            GameManager.Instance.ShowCommonTip("Text_00156");
            return;
        }
        this.StartCoroutine(this.CheckUserID(this.switchUserIDInputField.text));
    }

    /// <summary>
    /// With no stored ID this registers a new one through GetUserID instead of logging in.
    /// Otherwise it logs in as the first stored ID, hides the choice buttons, shows the bar and
    /// starts the chain at CheckVersion.
    /// </summary>
    private void OnLoginBtn() {
        if (!privacyCheck.isOn) {
            GameManager.Instance.ShowCommonTip("Text_22220");
            return;
        }
        string str = PlayerPrefs.GetString("UserID", string.Empty);
        Debug.Log("userID===>" + str);
        if (string.IsNullOrEmpty(str)) {
            this.StartCoroutine(this.GetUserID());
        }
        else {
            string[] strAry = str.Split('|');
            GameManager.Instance.UserID = strAry[0];
            Debug.Log("本地有Userid ==>" + GameManager.Instance.UserID);
            loginBarFrameBg.SetActive(true);
            switchUserIDBg.SetActive(false);
            loginBtn.SetActive(false);
            switchBtn.SetActive(false);
            this.StartCoroutine(this.CheckVersion());
        }
    }

    /// <summary>
    /// 华为登录
    /// </summary>
    private void EnterGame() {
        if (!privacyCheck.isOn) {
            GameManager.Instance.ShowCommonTip("Text_22220");
            return;
        }
        // The SDK callback's string becomes GameManager.UserID without being added to PlayerPrefs,
        // and the same panel changes as the other logins come before CheckVersion.
        SDKManager.Instance.LoginHuawei((data) => {
            GameManager.Instance.UserID = data;
            loginBarFrameBg.SetActive(true);
            switchUserIDBg.SetActive(false);
            loginBtn.SetActive(false);
            switchBtn.SetActive(false);
            enterGame.SetActive(false);
            this.StartCoroutine(this.CheckVersion());
            enterGame.SetActive(false);
        });
    }

    private void InitBgImage() {
    }

    /// <summary>
    /// Stops every coroutine on this component, including the rest of the request chain, then shows
    /// the error panel with text looked up from the given key; LoginErrorRetryBtn closes it.
    /// </summary>
    private void ShowLoginMessage(string message) {
        this.StopAllCoroutines();
        loginErrorBg.SetActive(true);
        GameManager.Instance.InitText(this.loginErrorText, message);
    }

    /// <summary>
    /// Shows the version-wrong panel and keeps the address for LoginVersionWrongBtn.
    /// </summary>
    private void JumpToURL(string URL) {
        loginVersionWrongBg.SetActive(true);
        updateURL = URL;
    }

    /// <summary>
    /// Checks an ID by posting it to the record-read endpoint, where err 0 means the ID is known.
    /// Any other err, a null parse or a timeout shows the same tip and leaves the login buttons in
    /// place.
    /// </summary>
    IEnumerator CheckUserID(string uid) {
        // Yields one frame first, so nothing is sent in the frame the coroutine starts.
        yield return null;
        WWWForm form = new WWWForm();
        form.AddField("uid", uid);
        WWW www = new WWW(readURL, form);
        this.responseTime = 0;
        // Polls once per frame until the request finishes or one second of frame time has passed;
        // after a timeout isDone is still false, so the failure branch runs.
        while (!www.isDone && this.responseTime < 1) {
            this.responseTime += Time.deltaTime;
            yield return null;
        }
        if (www.isDone) {
            Response response = JsonUtility.FromJson<Response>(www.text);
            if (response != null) {
                if (response.err == 0) {
                    string str = PlayerPrefs.GetString("UserID", string.Empty);
                    // Empty entries are dropped, so an empty preference gives an empty list.
                    List<string> strList = new List<string>(str.Split(new char[] { '|' }, System.StringSplitOptions.RemoveEmptyEntries));
                    // A stored ID moves to the front: "a|b|c" checked with "b" becomes "b|a|c".
                    if (strList.Contains(uid)) {
                        strList.Remove(uid);
                        strList.Insert(0, uid);
                        str = string.Empty;
                        for (int i = 0; i < strList.Count; i++) {
                            str += strList[i];
                            if (i < strList.Count - 1) {
                                str += "|";
                            }
                        }
                        PlayerPrefs.SetString("UserID", str);
                    }
                    else {
                        // With exactly five stored, the fifth is removed before the new ID goes in
                        // front, so "a|b|c|d|e" plus "f" becomes "f|a|b|c|d".
                        if (strList.Count >= 5) {
                            for (int i = 4; i < strList.Count; i++) {
                                strList.RemoveAt(i);
                            }
                            strList.Insert(0, uid);
                            str = string.Empty;
                            for (int i = 0; i < strList.Count; i++) {
                                str += strList[i];
                                if (i < strList.Count - 1) {
                                    str += "|";
                                }
                            }
                            PlayerPrefs.SetString("UserID", str);
                        }
                        else {
                            // Fewer than five: the ID is prepended without trimming, so "a|b" plus
                            // "c" becomes "c|a|b".
                            strList.Insert(0, uid);
                            str = string.Empty;
                            for (int i = 0; i < strList.Count; i++) {
                                str += strList[i];
                                if (i < strList.Count - 1) {
                                    str += "|";
                                }
                            }
                            PlayerPrefs.SetString("UserID", str);
                        }
                    }
                    // The checked ID becomes current, and the chain starts at CheckVersion.
                    GameManager.Instance.UserID = uid;
                    loginBarFrameBg.SetActive(true);
                    switchUserIDBg.SetActive(false);
                    loginBtn.SetActive(false);
                    switchBtn.SetActive(false);
                    this.StartCoroutine(this.CheckVersion());
                }
                else if (response.err == 404) {
                    GameManager.Instance.ShowCommonTip("Text_00157");
                }
                else {
                    GameManager.Instance.ShowCommonTip("Text_00157");
                }
            }
            else {
                GameManager.Instance.ShowCommonTip("Text_00157");
            }
        }
        else {
            GameManager.Instance.ShowCommonTip("Text_00157");
        }
    }

    /// <summary>
    /// Posts the app version and a channel field, and err 0 continues to GetVideo. A nonzero err
    /// with a download address in data stops at the version-wrong panel, while a nonzero err with
    /// empty data still continues. A null parse and a timeout show different error keys.
    /// </summary>
    IEnumerator CheckVersion() {
        string version = Application.version;
        MyDebug.LogGreen("Start Check Version:" + version);
        WWWForm form = new WWWForm();
        form.AddField("ver", version);
        form.AddField("channel","ios");
        WWW www = new WWW(versionURL, form);
        this.responseTime = 0;
        while (!www.isDone && this.responseTime < 1) {
            this.responseTime += Time.deltaTime;
            yield return null;
        }
        if (www.isDone) {
            Response response = JsonUtility.FromJson<Response>(www.text);
            if (response != null) {
                if (response.err == 0) {
                    this.StartCoroutine(this.GetVideo());
                    MyDebug.LogGreen("Version Right!");
                }
                else {
                    if (string.IsNullOrEmpty(response.data)) {
                        this.StartCoroutine(this.GetVideo());
                    }
                    else {
                        this.JumpToURL(response.data);
                    }
                    MyDebug.LogGreen("Version Wrong, Jump To Download:" + response.data);
                }
            }
            else {
                this.ShowLoginMessage("Text_00151");
                MyDebug.LogYellow("Check Version Fail: Message Is Not Response!");
            }
        }
        else {
            this.ShowLoginMessage("Text_00150");
            MyDebug.LogYellow("Check Version Fail: Long Time!");
        }
    }

    /// <summary>
    /// Asks for a video address. Success sets IsVideo and VideoURL; a nonzero err or a timeout only
    /// clears IsVideo, and the chain still moves on to InitTime.
    /// </summary>
    IEnumerator GetVideo() {
        MyDebug.LogGreen("Start Init Video!");
        WWW www = new WWW(videoURL);
        this.responseTime = 0;
        while (!www.isDone && this.responseTime < 1) {
            this.responseTime += Time.deltaTime;
            yield return null;
        }
        if (www.isDone) {
            Response response = JsonUtility.FromJson<Response>(www.text);
            if (response != null) {
                if (response.err == 0) {
                    GameManager.Instance.IsVideo = true;
                    GameManager.Instance.VideoURL = response.data;
                    MyDebug.LogGreen("Get Video Succeed:" + response.data);
                }
                else {
                    GameManager.Instance.IsVideo = false;
                    MyDebug.LogGreen("Get Video Fail:" + response.err);
                }
            }
            else {
                GameManager.Instance.IsVideo = false;
                this.ShowLoginMessage("Text_00151");
                MyDebug.LogYellow("Read User Record: Message Is Not Response!");
                // A null parse is the only case that ends here without starting InitTime.
                yield break;
            }
        }
        else {
            GameManager.Instance.IsVideo = false;
        }
        this.StartCoroutine(this.InitTime());
    }

    /// <summary>
    /// Requests a new ID from the server, puts it at the front of the stored list, makes it current
    /// and shows it on the register-success panel. The chain then waits for RegisterSuccessBtn, and
    /// every failure shows the same error key.
    /// </summary>
    IEnumerator GetUserID() {
        yield return null;
        MyDebug.LogGreen("Start Get UserID!");
        WWW www = new WWW(userURL);
        this.responseTime = 0;
        while (!www.isDone && this.responseTime < 1) {
            this.responseTime += Time.deltaTime;
            yield return null;
        }
        if (www.isDone) {
            Response response = JsonUtility.FromJson<Response>(www.text);
            Debug.Log("注册结果======>" + www.text);
            if (response != null) {
                if (response.err == 0) {
                    string str = PlayerPrefs.GetString("UserID", string.Empty);
                    // The first ID is stored alone, with no separator.
                    if (string.IsNullOrEmpty(str)) {
                        PlayerPrefs.SetString("UserID", response.data);
                        GameManager.Instance.UserID = response.data;
                        Debug.Log(" response.data===>" + response.data);
                    }
                    else {
                        List<string> strList = new List<string>(str.Split('|'));
                        // Same trimming as in CheckUserID: with five stored, the fifth is dropped
                        // before the new ID is prepended. The new ID is not checked against the
                        // list.
                        if (strList.Count >= 5) {
                            for (int i = 4; i < strList.Count; i++) {
                                strList.RemoveAt(i);
                            }
                            strList.Insert(0, response.data);
                            str = string.Empty;
                            for (int i = 0; i < strList.Count; i++) {
                                str += strList[i];
                                if (i < strList.Count - 1) {
                                    str += "|";
                                }
                            }
                            PlayerPrefs.SetString("UserID", str);
                        }
                        else {
                            strList.Insert(0, response.data);
                            str = string.Empty;
                            for (int i = 0; i < strList.Count; i++) {
                                str += strList[i];
                                if (i < strList.Count - 1) {
                                    str += "|";
                                }
                            }
                            PlayerPrefs.SetString("UserID", str);
                        }
                        GameManager.Instance.UserID = response.data;
                    }
                    switchUserIDBg.SetActive(false);
                    registerSuccessBg.SetActive(true);
                    GameManager.Instance.InitText(registerSuccess_Text, response.data);
                    MyDebug.LogGreen("Get UserID Succeed:" + response.data);
                }
                else {
                    this.ShowLoginMessage("Text_00155");
                    MyDebug.LogGreen("Get UserID Fail:" + response.err);
                }
            }
            else {
                this.ShowLoginMessage("Text_00155");
                MyDebug.LogYellow("Get UserID Fail: Message Is Not Response!");
            }
        }
        else {
            this.ShowLoginMessage("Text_00155");
            MyDebug.LogYellow("Get UserID Fail: Long Time!");
        }
    }

    /// <summary>
    /// Fetches server time as plain text rather than JSON. Once the first six fields all parse as
    /// integers, it passes them to GameManager.InitTime and starts ReadUserRecord. Empty text,
    /// fewer than six fields or a non-integer field shows an error.
    /// </summary>
    public IEnumerator InitTime() {
        MyDebug.LogGreen("Start Init Time!");
        WWW www = new WWW(timeURL);
        this.responseTime = 0;
        while (!www.isDone && this.responseTime < 1) {
            this.responseTime += Time.deltaTime;
            yield return null;
        }
        if (www.isDone) {
            if (string.IsNullOrEmpty(www.text)) {
                this.ShowLoginMessage("Text_00151");
                MyDebug.LogYellow("Init Time Fail: No Message!");
            }
            else {
                Debug.Log(www.text);
                // Turns '-', space and ':' into '|' and drops newlines, so text like "1-2-3 4:5:6"
                // splits into six fields. Only the first six are checked, and the whole array is
                // passed on.
                string timeStr = www.text.Replace("-", "|").Replace(" ", "|").Replace(":", "|").Replace("\n", string.Empty);
                string[] timeArray = timeStr.Split('|');
                if (timeArray.Length < 6) {
                    this.ShowLoginMessage("Text_00151");
                    MyDebug.LogYellow("Init Time Fail: Message Length + " + timeArray.Length);
                }
                else {
                    // testInt is thrown away; only whether each parse succeeds matters.
                    int testInt;
                    if (int.TryParse(timeArray[0], out testInt)
                       && int.TryParse(timeArray[1], out testInt)
                       && int.TryParse(timeArray[2], out testInt)
                       && int.TryParse(timeArray[3], out testInt)
                       && int.TryParse(timeArray[4], out testInt)
                       && int.TryParse(timeArray[5], out testInt)) {
                        GameManager.Instance.InitTime(timeArray);
                        MyDebug.LogGreen("Init Time Succeed:" + www.text);
                        this.StartCoroutine(this.ReadUserRecord());
                    }
                    else {
                        this.ShowLoginMessage("Text_00151");
                        MyDebug.LogYellow("Init Time Fail: Message Format Wrong!");
                    }       
                }
            }
        }
        else {
            this.ShowLoginMessage("Text_00150");
            MyDebug.LogYellow("Ini tTime Fail: Long Time!");
        }      
    }

    /// <summary>
    /// Reads the current UserID's saved record. err 0 loads the returned data, and err 404 counts
    /// as a new player and loads an empty string. Both then build role data and go to the
    /// playground, which ends the chain.
    /// </summary>
    private IEnumerator ReadUserRecord() {
        MyDebug.LogGreen("Start Read User Record!");
        yield return null;
        WWWForm form = new WWWForm();
        form.AddField("uid", GameManager.Instance.UserID);
        WWW www = new WWW(readURL, form);
        this.responseTime = 0;
        while (!www.isDone && this.responseTime < 1) {
            this.responseTime += Time.deltaTime;
            yield return null;
        }
        if (www.isDone) {
            Response response = JsonUtility.FromJson<Response>(www.text);
            if (response != null) {
                if (response.err == 0) {
                    Debug.Log("Read User Record Succeed:" + response.data);
                    GameManager.Instance.InitUserData(response.data);
                    GameManager.Instance.InitRoleData();
                    GameManager.Instance.GoToPlayground(true);
                }
                else if (response.err == 404) {
                    GameManager.Instance.InitUserData(string.Empty);
                    MyDebug.LogGreen("Read User Record Succeed: Newbie!");
                    GameManager.Instance.InitRoleData();
                    GameManager.Instance.GoToPlayground(true);
                }
                else {
                    this.ShowLoginMessage("Text_00151");
                    MyDebug.LogGreen("Read User Record Fail:" + response.err);
                }
            }
            else {
                this.ShowLoginMessage("Text_00151");
                MyDebug.LogYellow("Read User Record: Message Is Not Response!");
            }
        }
        else {
            this.ShowLoginMessage("Text_00150");
            MyDebug.LogYellow("Read User Record Fail: Long Time!");
        }
    }


}
/// <summary>
/// JSON shape shared by the endpoints: err is 0 on success, and data carries the endpoint's
/// payload, such as an ID, an address or a user record. The public fields and Serializable
/// attribute let JsonUtility fill it.
/// </summary>
[System.Serializable]
public class Response {
    public int err;
    public string data;

}
