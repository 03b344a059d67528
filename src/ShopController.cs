/*
 * Runs the game shop: it loads diamond, gold, prop and box-reward tables from Resources JSON,
 * registers the diamond products with Unity IAP, and keeps the player's free box and four
 * endless-box slots in PlayerPrefs. The constructor loads every table before starting IAP
 * initialisation, so the store callbacks and the buy methods rely on the diamond list already
 * being filled. The box state is never cached: each property read deserialises a fresh copy, so
 * every treasure method reads, changes, then assigns the whole object back. Box rewards are drawn
 * by weighted random selection without replacement, and a once-per-day counter resets whenever the
 * stored date differs from today.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;

public class ShopController : IStoreListener
{
    #region Singleton

    private static ShopController instance = null;

    /// <summary>
    /// Private so that only the lazy Instance getter creates it; construction loads every table and
    /// starts IAP initialisation at once.
    /// </summary>
    private ShopController()
    {
        InitShopData();
    }

    public static ShopController Instance
    {
        get
        {
            if (instance == null)
                instance = new ShopController();
            return instance;
        }
    }

    #endregion

    #region Data Source

    /// <summary>
    /// Becomes true only after the store reports success in OnInitialized.
    /// </summary>
    private bool initializeSuccess;
    private bool m_PurchaseInProgress;

    private Action onDiamondBuyFailed;
    private Action<int> onDiamondBuySucceeded;

    private IStoreController m_Controller;
    private IAppleExtensions m_AppleExtensions;

    #endregion

    #region Shop Data

    private List<Diamond> diamondInfoList;
    private List<Gold> goldInfoList;
    private List<Prop> propInfoList;
    private List<BoxRewardInfo> freeBoxInfoList;
    private List<BoxRewardInfo> endlessBoxInfoList;

    #endregion

    #region Shop Red Point

    /// <summary>
    /// True when a box can be collected: the free box once its interval has passed and an ad is
    /// ready, or any endless box that is in CanReceive.
    /// </summary>
    public bool ShopRedPoint
    {
        get
        {
            FreeBox freeBox = PlayerFreeBox;

            // getRewardTime holds year, month, day, hour, minute and second; fewer than six
            // entries means the free box has never been claimed, so only ad readiness and ready
            // endless boxes count.
            if (freeBox.getRewardTime == null || freeBox.getRewardTime.Count < 6)
                return GameManager.Instance.IsAdsReady || PlayerEndlessBoxList.list.Exists(x => x.status == EndlessBoxStatus.CanReceive);

            DateTime oldTime = new DateTime(freeBox.getRewardTime[0], freeBox.getRewardTime[1], freeBox.getRewardTime[2], freeBox.getRewardTime[3], freeBox.getRewardTime[4], freeBox.getRewardTime[5]);
            DateTime currentTime = GameManager.Instance.GetTime();
            TimeSpan alreadyTime = currentTime - oldTime;
            // Example: a claim 7200 seconds ago against the 21600-second interval leaves waitTime
            // 14400, which is above zero, so the free box alone does not light the point.
            double waitTime = freeBoxIntervalTime - alreadyTime.TotalSeconds;

            if (waitTime <= 0 && GameManager.Instance.IsAdsReady)
                return true;

            EndlessBoxList endlessBoxList = PlayerEndlessBoxList;
            for (int i = 0; i < endlessBoxList.list.Count; i++)
            {
                if (endlessBoxList.list[i].status == EndlessBoxStatus.CanReceive)
                    return true;
            }

            return false;
        }
    }

    #endregion

    #region Player Info

    /// <summary>
    /// Each get returns a new object parsed from PlayerPrefs, or a fresh FreeBox when nothing is
    /// stored, so changes made to it persist only after they are assigned back through the setter.
    /// </summary>
    public FreeBox PlayerFreeBox
    {
        get
        {
            string json = PlayerPrefs.GetString("PlayerFreeBox", string.Empty);
            if (string.IsNullOrEmpty(json))
                return new FreeBox();
            return JsonUtility.FromJson<FreeBox>(json);
        }
        set
        {
            string json = JsonUtility.ToJson(value);
            PlayerPrefs.SetString("PlayerFreeBox", json);
        }
    }

    /// <summary>
    /// Works like PlayerFreeBox; with nothing stored, the default EndlessBoxList supplies four new
    /// slots.
    /// </summary>
    public EndlessBoxList PlayerEndlessBoxList
    {
        get
        {
            string json = PlayerPrefs.GetString("PlayerEndlessBoxList", string.Empty);
            if (string.IsNullOrEmpty(json))
                return new EndlessBoxList();
            return JsonUtility.FromJson<EndlessBoxList>(json);
        }
        set
        {
            string json = JsonUtility.ToJson(value);
            PlayerPrefs.SetString("PlayerEndlessBoxList", json);
        }
    }

    /// <summary>
    /// Daily counter: the first get on a new day stores 0 and returns 0.
    /// </summary>
    public int FastEndlessBoxCount
    {
        get
        {
            if (CheckDate("FastEndlessBoxCount"))
            {
                return PlayerPrefs.GetInt("FastEndlessBoxCount", 0);
            }
            else
            {
                PlayerPrefs.SetInt("FastEndlessBoxCount", 0);
                return 0;
            }
        }
        // The assigned value is added to today's stored count rather than replacing it; on the
        // first write of a day it starts the count. Example: count 2 today, assigning 1 stores 3.
        set
        {
            if (CheckDate("FastEndlessBoxCount"))//当天之前已经存储过次数
            {
                int count = PlayerPrefs.GetInt("FastEndlessBoxCount", 0);
                PlayerPrefs.SetInt("FastEndlessBoxCount", count + value);
            }
            else//当天初次存储
            {
                PlayerPrefs.SetInt("FastEndlessBoxCount", value);
            }
        }
    }

    #endregion

    #region Shop Data Init

    /// <summary>
    /// InitPurchase reads diamondInfoList, so the diamond table must be loaded first; if its file
    /// is missing the list stays null and the loop in InitPurchase throws NullReferenceException.
    /// </summary>
    void InitShopData()
    {
        InitDiamondData();
        InitGoldData();
        InitPropsData();
        InitTreasureData();
        InitPurchase();
    }

    void InitDiamondData()
    {
        TextAsset txt = (TextAsset)Resources.Load("Data/ShopDiamondInfo");
        if (txt == null)
        {
            MyDebug.LogYellow("Load File Error!");
            return;
        }
        diamondInfoList = JsonHelper.FromJson<Diamond>(txt.text);
    }

    void InitGoldData()
    {
        TextAsset txt = (TextAsset)Resources.Load("Data/ShopGoldInfo");
        if (txt == null)
        {
            MyDebug.LogYellow("Load File Error!");
            return;
        }
        goldInfoList = JsonHelper.FromJson<Gold>(txt.text);
    }

    void InitPropsData()
    {
        TextAsset txt = (TextAsset)Resources.Load("Data/ShopPropsInfo");
        if (txt == null)
        {
            MyDebug.LogYellow("Load File Error!");
            return;
        }
        propInfoList = JsonHelper.FromJson<Prop>(txt.text);
    }

    void InitTreasureData()
    {
        InitFreeBoxData();
        InitEndlessBoxData();
    }

    void InitFreeBoxData()
    {
        TextAsset txt = (TextAsset)Resources.Load("Data/FreeBoxInfo");
        if (txt == null)
        {
            MyDebug.LogYellow("Load File Error!");
            return;
        }
        freeBoxInfoList = JsonHelper.FromJson<BoxRewardInfo>(txt.text);
    }

    void InitEndlessBoxData()
    {
        TextAsset txt = (TextAsset)Resources.Load("Data/EndlessBoxInfo");
        if (txt == null)
        {
            MyDebug.LogYellow("Load File Error!");
            return;
        }
        endlessBoxInfoList = JsonHelper.FromJson<BoxRewardInfo>(txt.text);
    }

    /// <summary>
    /// Registers each diamond's applePayID as a consumable, under the same ID for the Mac App
    /// Store. Initialize runs asynchronously and later calls OnInitialized or OnInitializeFailed on
    /// this object.
    /// </summary>
    void InitPurchase()
    {
        StandardPurchasingModule module = StandardPurchasingModule.Instance();
        module.useFakeStoreUIMode = FakeStoreUIMode.StandardUser;
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(module);
        builder.Configure<IGooglePlayConfiguration>().SetPublicKey("YOUR_GOOGLE_PLAY_PUBLIC_KEY");
        for (int i = 0; i < diamondInfoList.Count; i++)
        {
            IDs ids = new IDs();
            ids.Add(diamondInfoList[i].applePayID, "MacAppStore");
            builder.AddProduct(diamondInfoList[i].applePayID, ProductType.Consumable, ids);
        }
        UnityPurchasing.Initialize(this, builder);
    }

    #endregion

    #region IAP

    /// <summary>
    /// Keeps the controller and Apple extensions, then copies each product's localized price string
    /// into the matching Diamond.cost so the shop shows store prices.
    /// </summary>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_Controller = controller;
        m_AppleExtensions = extensions.GetExtension<IAppleExtensions>();
        m_AppleExtensions.RegisterPurchaseDeferredListener(OnDeferred);

        for (int i = 0; i < controller.products.all.Length; i++)
        {
            // Find returns null for a store product that has no diamond entry; the empty catch
            // absorbs the resulting exception so one unmatched product does not stop the others.
            Diamond diamond = diamondInfoList.Find(x => x.applePayID == controller.products.all[i].definition.id);
            try
            {
                diamond.cost = controller.products.all[i].metadata.localizedPriceString;
            }
            catch
            {
            }
        }

        initializeSuccess = true;
        MyDebug.LogGreen("Purchase Initialize Succeed!");
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        switch (error)
        {
            case InitializationFailureReason.AppNotKnown:
                MyDebug.LogYellow("Is your App correctly uploaded on the relevant publisher console?");
                break;
            case InitializationFailureReason.PurchasingUnavailable:
                // Ask the user if billing is disabled in device settings.
                MyDebug.LogYellow("Billing disabled!");
                break;
            case InitializationFailureReason.NoProductsAvailable:
                // Developer configuration error; check product metadata.
                MyDebug.LogYellow("No products available for purchase!");
                break;
        }
    }

    /// <summary>
    /// Returning Complete tells Unity IAP that the consumable has been delivered, so the store does
    /// not send it again. The reward amount comes from the diamond's rewardTotalCount.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        //a consumable product has been purchased by this user.
        string applePayID = e.purchasedProduct.definition.id;
        Diamond diamond = diamondInfoList.Find(x => x.applePayID == applePayID);
        if (diamond == null)
            GameManager.Instance.ShowCommonTip("diamond == null");
        else
        {
            if (onDiamondBuySucceeded != null)
                onDiamondBuySucceeded.Invoke(diamond.rewardTotalCount);
        }

        m_PurchaseInProgress = false;

        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product item, PurchaseFailureReason reason)
    {
        MyDebug.LogYellow("Purchase failed: " + item.definition.id);
        MyDebug.LogYellow(reason);
        if (onDiamondBuyFailed != null)
            onDiamondBuyFailed();
        m_PurchaseInProgress = false;
    }

    private void OnDeferred(Product item)
    {
        MyDebug.LogYellow("Purchase deferred: " + item.definition.id);
    }

    /// <summary>
    /// id is a position in the diamond list, not Diamond.id. Payment goes through SDKManager.Pay,
    /// and an empty error string means success.
    /// </summary>
    public void BuyDiamond(int id, Action fail, Action<int> success)
    {
        Diamond diamond = GetDiamondInfo(id);
        // The pending product is stored before paying; the key is removed on success or on the one
        // cancellation message, and any other error leaves it in place.
        PlayerPrefs.SetInt("productid", id);
        string productName = GameManager.Instance.GetLanguage(diamond.title);

        SDKManager.Instance.Pay(diamond.applePayID, (string err) => {
            if (string.IsNullOrEmpty(err))
            {
                Debug.Log("购买成功.... 删除  商品序列号");
                if (success != null)
                    success(diamond.rewardTotalCount);
                PlayerPrefs.DeleteKey("productid");
                PlayerPrefs.DeleteKey("Pay_" + GameManager.Instance.UserID);
            }
            else
            {
                if (err == "用户取消")
                {
                    Debug.Log("用户取消  删除..............");
                    PlayerPrefs.DeleteKey("productid");
                    PlayerPrefs.DeleteKey("Pay_" + GameManager.Instance.UserID);
                }
                fail();
            }
        });
    }

    #endregion

    #region Distribute Shop Data

    /// <summary>
    /// 0 returns the diamonds, 1 the gold packs, and any other index returns four props in the
    /// order 0, 3, 2, 1, which needs at least four prop entries.
    /// </summary>
    public ArrayList GetShopData(int index)
    {
        switch (index)
        {
            case 0:
                return new ArrayList(diamondInfoList);
            case 1:
                return new ArrayList(goldInfoList);
            case 2:
                return new ArrayList() { propInfoList[0], propInfoList[3], propInfoList[2], propInfoList[1] };
            default:
                return new ArrayList() { propInfoList[0], propInfoList[3], propInfoList[2], propInfoList[1] };
        }
    }

    public Diamond GetDiamondInfo(int id)
    {
        return diamondInfoList[id];
    }

    public Gold GetGoldInfo(int id)
    {
        return goldInfoList[id];
    }

    public Prop GetPropInfo(int id)
    {
        return propInfoList[id];
    }

    /// <summary>
    /// Joins the product IDs with "|" and leaves no trailing separator; IDs a, b, c give "a|b|c",
    /// and an empty list gives an empty string.
    /// </summary>
    public string GetAllProductID()
    {
        string res = string.Empty;
        for (int i = 0; i < diamondInfoList.Count; i++)
        {
            res += diamondInfoList[i].applePayID + (i < diamondInfoList.Count - 1 ? "|" : string.Empty);
        }
        return res;
    }

    #endregion

    #region Treasure Control

    /// <summary>
    /// Puts a new box into the first Lock (empty) slot. It becomes CanOpen unless another box is
    /// already Opening or CanReceive, in which case it waits as Normal. Returns false when none of
    /// the slots is Lock.
    /// </summary>
    public bool AddEndlessBox()
    {
        EndlessBoxList endlessBoxList = PlayerEndlessBoxList;
        for (int i = 0; i < endlessBoxList.list.Count; i++)
        {
            if (endlessBoxList.list[i].status == EndlessBoxStatus.Lock)
            {
                endlessBoxList.list[i].status = EndlessBoxStatus.CanOpen;
                for (int j = 0; j < endlessBoxList.list.Count; j++)
                {
                    if (endlessBoxList.list[j].status == EndlessBoxStatus.Opening ||
                        endlessBoxList.list[j].status == EndlessBoxStatus.CanReceive)
                    {
                        endlessBoxList.list[i].status = EndlessBoxStatus.Normal;
                        break;
                    }
                }
                PlayerEndlessBoxList = endlessBoxList;
                return true;
            }
        }
        return false;
    }

    public void SetFreeBoxRewardTime(List<int> time)
    {
        FreeBox freeBox = PlayerFreeBox;
        freeBox.getRewardTime = time;
        PlayerFreeBox = freeBox;
    }

    public void SetFreeBoxAdv(bool hasSeen)
    {
        FreeBox freeBox = PlayerFreeBox;
        freeBox.hasSeenAdv = hasSeen;
        PlayerFreeBox = freeBox;
    }

    public void OnEndlessBoxCoroutineOver()
    {
        EndlessBoxList endlessBoxList = PlayerEndlessBoxList;
        EndlessBox endlessBox = endlessBoxList.list.Find(x => x.status == EndlessBoxStatus.Opening);
        if (endlessBox != null)
        {
            endlessBox.status = EndlessBoxStatus.CanReceive;
            PlayerEndlessBoxList = endlessBoxList;
        }
    }

    /// <summary>
    /// Starts opening the box at index and records the time as six ints. Every other box that is
    /// neither Opening nor Lock drops to Normal, so no other box offers to open while this one
    /// runs. An index outside the list throws.
    /// </summary>
    public void OpenEndlessBox(int index, DateTime time)
    {
        EndlessBoxList endlessBoxList = PlayerEndlessBoxList;
        EndlessBox endlessBox = endlessBoxList.list[index];
        endlessBox.status = EndlessBoxStatus.Opening;
        endlessBox.openTime = new List<int>() { time.Year, time.Month, time.Day, time.Hour, time.Minute, time.Second };
        for (int i = 0; i < endlessBoxList.list.Count; i++)
        {
            if (endlessBoxList.list[i].status != EndlessBoxStatus.Opening &&
                endlessBoxList.list[i].status != EndlessBoxStatus.Lock)
            {
                endlessBoxList.list[i].status = EndlessBoxStatus.Normal;
            }
        }
        PlayerEndlessBoxList = endlessBoxList;
    }

    /// <summary>
    /// Empties the collected slot back to Lock, then marks every remaining filled slot CanOpen,
    /// because no box is opening any more.
    /// </summary>
    public void OnEndlessBoxReceived()
    {
        EndlessBoxList endlessBoxList = PlayerEndlessBoxList;
        EndlessBox endlessBox = endlessBoxList.list.Find(x => x.status == EndlessBoxStatus.CanReceive);
        if (endlessBox != null)
        {
            endlessBox.status = EndlessBoxStatus.Lock;
            for (int i = 0; i < endlessBoxList.list.Count; i++)
            {
                if (endlessBoxList.list[i].status != EndlessBoxStatus.Lock)
                {
                    endlessBoxList.list[i].status = EndlessBoxStatus.CanOpen;
                }
            }
            PlayerEndlessBoxList = endlessBoxList;
        }
    }

    /// <summary>
    /// Picks freeBoxRewardCount distinct entries. Random.Range with int arguments excludes its
    /// maximum, hence the +1: a min of 5 and a max of 10 gives 5 to 10 inclusive.
    /// </summary>
    public List<Reward> GetFreeBoxRewards()
    {
        List<Reward> rewardList = new List<Reward>();
        List<BoxRewardInfo> randomReward = GetRandomReward(freeBoxInfoList, freeBoxRewardCount);
        for (int i = 0; i < randomReward.Count; i++)
        {
            Reward reward = new Reward();
            reward.id = randomReward[i].rewardID;
            reward.count = UnityEngine.Random.Range(randomReward[i].rewardMinCount, randomReward[i].rewardMaxCount + 1);
            rewardList.Add(reward);
        }
        return rewardList;
    }

    /// <summary>
    /// Same as GetFreeBoxRewards, drawing from the endless-box table.
    /// </summary>
    public List<Reward> GetEndlessBoxRewards()
    {
        List<Reward> rewardList = new List<Reward>();
        List<BoxRewardInfo> randomReward = GetRandomReward(endlessBoxInfoList, endlessBoxRewardCount);
        for (int i = 0; i < randomReward.Count; i++)
        {
            Reward reward = new Reward();
            reward.id = randomReward[i].rewardID;
            reward.count = UnityEngine.Random.Range(randomReward[i].rewardMinCount, randomReward[i].rewardMaxCount + 1);
            rewardList.Add(reward);
        }
        return rewardList;
    }
   
    #endregion

    #region Private Method

    private int freeBoxRewardCount = 3;
    private int endlessBoxRewardCount = 3;
    /// <summary>
    /// Free box cooldown in seconds: 21600 seconds is six hours.
    /// </summary>
    private int freeBoxIntervalTime = 21600;

    /// <summary>
    /// Works on a copy so the loaded table keeps all its entries; each pick is removed from the
    /// copy, so no entry is drawn twice.
    /// </summary>
    private List<BoxRewardInfo> GetRandomReward(List<BoxRewardInfo> list, int count)
    {
        List<BoxRewardInfo> copy = new List<BoxRewardInfo>(list);
        List<BoxRewardInfo> res = new List<BoxRewardInfo>();
        while (res.Count < count)
        {
            BoxRewardInfo rewards = GetRandomRewardInfo(copy);
            res.Add(rewards);
            copy.Remove(rewards);
        }
        return res;
    }

    /// <summary>
    /// Weighted pick: a point in [0, total weight] is matched against running sums. Example:
    /// weights 1, 2, 3 and value 0.4 give 2.4; the sums 1 and then 3, the first to exceed it,
    /// select the second entry.
    /// </summary>
    private BoxRewardInfo GetRandomRewardInfo(List<BoxRewardInfo> list)
    {
        float random = list.Sum(x => x.weight) * UnityEngine.Random.value;
        float sum = 0;
        for (int i = 0; i < list.Count; i++)
        {
            sum += list[i].weight;
            if (sum > random)
                return list[i];
        }
        // Reached when the point equals the total (Random.value can be 1); the strict comparison
        // never matches then, so the last entry with non-zero weight is used.
        return list.FindLast(x => x.weight != 0);
    }

    /// <summary>
    /// The key is scoped by name and UserID. A day change stores today's date and returns false, so
    /// only the first call of a day sees false and later calls that day see true.
    /// </summary>
    private bool CheckDate(string name)
    {
        string date = GameManager.Instance.GetTime().ToString("yyyyMMdd");
        if (date == PlayerPrefs.GetString("CheckDate_" + name + GameManager.Instance.UserID, string.Empty))
        {
            return true;
        }
        else
        {
            PlayerPrefs.SetString("CheckDate_" + name + GameManager.Instance.UserID, date);
            return false;
        }
    }

    #endregion
}

#region Shop Data

[Serializable]
public class Diamond
{
    public int id;
    public string cost;
    /// <summary>
    /// The amount passed to the purchase success callbacks.
    /// </summary>
    public int rewardTotalCount;
    public string title;
    public string icon;
    public int rewardNormalCount;
    public int rewardGiftCount;
    public string applePayID;
}

[Serializable]
public class Gold
{
    public int id;
    public int cost;
    public int rewardCount;
    public string title;
    public string icon;
}

[Serializable]
public class Prop
{
    public int id;
    public string title;
    public string summary;
    public int cost;
    public int rewardID;
    public int rewardCount;
}

[Serializable]
public class BoxRewardInfo
{
    public int id;
    public int rewardID;
    public int rewardMinCount;
    public int rewardMaxCount;
    /// <summary>
    /// Relative chance of selection; a weight of 0 is never picked.
    /// </summary>
    public float weight;
}

#endregion

#region Player Info

[Serializable]
public class EndlessBoxList
{
    public List<EndlessBox> list;
    public EndlessBoxList()
    {
        list = new List<EndlessBox>();
        // The player always has four endless-box slots.
        for (int i = 0; i < 4; i++)
        {
            list.Add(new EndlessBox());
        }
    }
}

[Serializable]
public class FreeBox
{
    public bool hasSeenAdv;
    public List<int> getRewardTime;
    public FreeBox()
    {
        // An empty list marks a free box that has never been claimed.
        getRewardTime = new List<int>();
    }
}

[Serializable]
public class EndlessBox
{
    public EndlessBoxStatus status;
    public List<int> openTime;
}

#endregion
