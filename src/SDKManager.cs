/*
 * Bridges to the Android activity, which Start fetches from UnityPlayer; request methods then call
 * named Java methods on it. The result methods take a string and pass it to a stored callback. The
 * instance is set in Awake and kept across scene loads. The callbacks are static, so an answer
 * reaches the one a later instance stored. Pay and CheckOrder share one result callback, so a
 * newer request replaces the older one's. When no activity is held, requests do
 * nothing.
 */
using System;
using UnityEngine;

public class SDKManager : MonoBehaviour
{
    private static SDKManager instance;
    private static Action<string> resultAction;

    public static SDKManager Instance
    {
        get { return instance; }
    }


    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        DontDestroyOnLoad(this);
        //在代码里实例化一个 AndroidJavaObject JavaActivity来指向JAVA的MainActivity对象
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        if (jc != null)
        {
            javaObject = jc.GetStatic<AndroidJavaObject>("currentActivity");
        }
        else
        {
            Debug.Log("androidJavaClass is null");
        }
    }

    /// <summary>
    /// Static, so it stays set for any later instance; it is null until Start runs.
    /// </summary>
    private static AndroidJavaObject javaObject;

    /// <summary>
    /// 调用java方法，拉取华为支付
    /// </summary>
    public void Pay(string productID, Action<string> action)
    {
        Debug.Log("购买：" + productID);
        resultAction = action;
        if (javaObject != null)
        {
            javaObject.Call("pmsPay", productID);
        }
    }

    /// <summary>
    /// 支付结果的返回
    /// </summary>
    /// <param name="err"></param>
    public void PayResult(string err)
    {
        Debug.Log("支付结果 ======>" + err);
        if (resultAction != null)
        {
            resultAction.Invoke(err);
        }
    }

    //============================以上是购买相关的内容================================

    /// <summary>
    /// 调用java方法，获取华为商品信息
    /// </summary>
    /// <param name="productID">商品id</param>
    public void ToJavaProductInfo(string productID)
    {
        Debug.Log("productID ==="+productID);
        if (javaObject != null)
        {
            javaObject.Call("getProductDetails", productID);
        }
    }

    public void CheckOrder(string id, Action<string> action)
    {
        // Overwrites resultAction, so the callback from a pending payment is replaced.
        resultAction = action;
        if (javaObject != null)
        {
            javaObject.Call("getOrderDetail", id);
        }
    }

    /// <summary>
    /// 接受从两个方式返回的订单ID
    /// </summary>
    /// <param name="id"></param>
    public void FromJavaSaveOrderId(string id)
    {
        // Uses one key per user, overwritten each time, so only the latest order id is kept; the
        // key depends on GameManager's current UserID.
        Debug.Log("*************java return requestid is...." + id);
        //存储订单id,至少要存一个最新的订单.
        PlayerPrefs.SetString("Pay_" + GameManager.Instance.UserID, id);
    }

    static Action<string> loginCallBack = null;


    /// <summary>
    /// 接受华为登陆成功后返回的玩家唯一id
    /// 详情：https://developer.huawei.com/consumer/cn/doc/development/HMSCore-Guides/unitygame-client-dev-guide-4.0-0000001050043985
    /// </summary>
    /// <param name="playerId"></param>
    public void FromJavaLoginHWInfo(string playerId)
    {
        Debug.Log("接受 sdk 返回的玩家唯一id;;;" + playerId);
        if (loginCallBack != null)
        {
            loginCallBack.Invoke(playerId);
        }
    }

    /// <summary>
    /// 拉取华为登陆功能
    /// </summary>
    /// <param name="action"></param>
    public void LoginHuawei(Action<string> action)
    {
        // Each login replaces the previous callback; FromJavaLoginHWInfo passes the returned
        // player id to it.
        loginCallBack = action;
        if (javaObject != null)
        {
            javaObject.Call("login");
        }
    }


    /// <summary>
    /// 从java获取产品信息
    /// </summary>
    /// <param name="json"></param>
    public void GetProductFromJava(string json)
    {

    }

}


/// <summary>
/// Marked Serializable; it holds only a product id string.
/// </summary>
[Serializable]
public class Commodity
{
    public string id;
    public Commodity(string _id)
    {
        id = _id;
    }
}
