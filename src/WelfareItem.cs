/*
 * Fills one daily sign-in slot with a one-based day label, the reward icon and count, and a
 * received marker shown once that day is signed in.
 */
using UnityEngine;
using UnityEngine.UI;

public class WelfareItem : GuiItem
{
    Welfare welfare;

    protected override void InitPrefabItem(object data)
    {
        welfare = data as Welfare;
        // On data that is not a Welfare, the method returns before InitGui and the slot is left
        // unbuilt.
        if (welfare == null)
        {
            return;
        }
        InitGui();

        Text signInDay_Text = CommonTool.GetComponentContainsName<Text>(gameObject, "SignInDay_Text");
        Text signInCount = CommonTool.GetComponentContainsName<Text>(gameObject, "SignInCount");
        Image signInIcon = CommonTool.GetComponentContainsName<Image>(gameObject, "SignInIcon");
        Image signInReceived_Img = CommonTool.GetComponentContainsName<Image>(gameObject, "SignInReceived_Img");
        GameObject signInReceived = CommonTool.GetGameObjectContainsName(gameObject, "SignInReceived");

        string text = GameManager.Instance.GetLanguage("Text_00074");
        int day = GameManager.Instance.SignInDay(welfare.id);
        // SignInDay is zero-based, so 0 is shown as day 1 through the Text_00074 format string.
        GameManager.Instance.InitText(signInDay_Text, string.Format(text, day + 1));
        GameManager.Instance.InitText(signInCount, "x" + welfare.rewardCount);
        Goods goods = GameManager.Instance.GetGoods(welfare.rewardID);
        GameManager.Instance.InitImage(signInIcon, goods.icon); 
        GameManager.Instance.InitImage(signInReceived_Img, "Image_00072");
        // The received overlay is shown or hidden on each call, so a refresh follows the current
        // sign-in state.
        signInReceived.SetActive(GameManager.Instance.IsSignIn(welfare.id));
    }
}
