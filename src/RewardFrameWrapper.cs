/*
 * Shows the rewards from an opened box. InitReward picks which box panel is visible, loads each
 * Reward into a pre-built RewardItem slot, and hides and removes the slots it doesn't need. It
 * then starts one of two reveal coroutines. For the endless box the items scale in one after
 * another. For other boxes a single flying item grows and moves from its parent's origin onto each
 * slot before that slot appears. The brick-box rebuy button calls InitReward again with init
 * false, reusing the slot list already trimmed, and isLock blocks further rebuys until the first
 * new item has landed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RewardFrameWrapper : GuiFrameWrapper
{
    private GameObject rewardEndlessBox;
    private GameObject rewardFreeBox;
    private GameObject rewardBrickBox;
    private GameObject rewardMask;
    /// <summary>
    /// The one item reused for every flight in ShowRewardWithBox; it is reinitialised with each
    /// reward before it moves.
    /// </summary>
    private RewardItem flyReward;

    /// <summary>
    /// After InitReward this holds exactly one slot per reward; unused slots are removed so later
    /// passes and the rebuy reuse only the trimmed list.
    /// </summary>
    private List<RewardItem> rewardItemList;

    /// <summary>
    /// Set when the rebuy button is accepted and cleared by the ShowRewardWithBox callback, so
    /// purchases can't overlap while a reveal is starting.
    /// </summary>
    private bool isLock;

    protected override void OnStart(Dictionary<string, GameObject> gameObjectDict)
    {
        rewardEndlessBox = gameObjectDict["RewardEndlessBox"];
        rewardFreeBox = gameObjectDict["RewardFreeBox"];
        rewardBrickBox = gameObjectDict["RewardBrickBox"];
        rewardMask = gameObjectDict["RewardMask"];
        flyReward = gameObjectDict["FlyReward"].GetComponent<RewardItem>();
    }

    protected override void OnShowTextAndImage(Dictionary<string, GameObject> gameObjectDict)
    {
        Text tip = gameObjectDict["BrickBoxRebuyBtn_Tip"].GetComponent<Text>();

        GameManager.Instance.InitText(tip, "Text_00152");
    }

    protected override void OnButtonClick(Button btn)
    {
        base.OnButtonClick(btn);
        // Ensures one sound per click: the close case plays Back and marks it, every other case
        // falls through to ClickButton.
        bool isPlaySound = false;
        switch (btn.name)
        {
            case "CloseReward":
                GameManager.Instance.PlayerCtrl.IsMouseButtonMask = false;
                Destroy(gameObject);
                GameManager.Instance.PlaySound(AudioID.Back);
                isPlaySound = true;
                break;

            case "BrickBoxRebuyBtn":
                if (!isLock)
                {
                    isLock = true;
                    RebuyBrickBox();
                }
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
    /// With init false (the rebuy path) the panel setup is skipped and rewardItemList from the
    /// previous call is reused. rewards.Count must not exceed rewardItemList.Count, or indexing the
    /// slots throws.
    /// </summary>
    public void InitReward(List<Reward> rewards, BoxType type, bool init = true)
    {
        if (init)
        {
            id = GuiFrameID.RewardFrameWrapper;
            InitGui();
            GameManager.Instance.PlayerCtrl.IsMouseButtonMask = true;

            rewardItemList = CommonTool.GetComponentsContainName<RewardItem>(gameObject, "RewardItem");


            rewardEndlessBox.SetActive(type == BoxType.EndlessBox);
            rewardFreeBox.SetActive(type == BoxType.FreeBox);
            rewardBrickBox.SetActive(type == BoxType.BrickBox);
        }
     
        // Every slot and its effects start hidden so the reveal coroutine can switch them on in
        // order.
        for (int i = 0; i < rewards.Count; i++)
        {
            rewardItemList[i].SendMessage("InitPrefabItem", rewards[i]);
            rewardItemList[i].gameObject.SetActive(false);
            List<GameObject> effects = CommonTool.GetGameObjectsContainName(rewardItemList[i].transform.parent.gameObject, "_Effect");
            for(int j = 0; j < effects.Count; j++)
            {
                effects[j].SetActive(false);
            }
        }
        // Walks backwards so RemoveAt never shifts an index still to be visited: 5 slots and 2
        // rewards remove indexes 4, 3, 2. ignoreLayout lets the remaining slots close up in the
        // layout group.
        for (int j = rewardItemList.Count - 1; j >= rewards.Count; j--)
        {
            rewardItemList[j].GetComponentInParent<LayoutElement>().ignoreLayout = true;
            rewardItemList[j].gameObject.SetActive(false);
            List<GameObject> effects = CommonTool.GetGameObjectsContainName(rewardItemList[j].transform.parent.gameObject, "_Effect");
            for (int i = 0; i < effects.Count; i++)
            {
                effects[i].SetActive(false);
            }
            rewardItemList.RemoveAt(j);
        }
        if (type == BoxType.EndlessBox)
        {
            StartCoroutine(ShowRewardWithoutBox(rewardItemList));
        }
        else
        {
            StartCoroutine(ShowRewardWithBox(rewardItemList, rewards, () =>
            {
                isLock = false;
            }));
        }
    }

    private IEnumerator ShowRewardWithoutBox(List<RewardItem> rewardItems)
    {
        flyReward.gameObject.SetActive(false);
        for (int i = 0; i < rewardItems.Count; i++)
        {
            rewardItems[i].gameObject.SetActive(true);
            List<GameObject> effects = CommonTool.GetGameObjectsContainName(rewardItemList[i].transform.parent.gameObject, "_Effect");
            for (int j = 0; j < effects.Count; j++)
            {
                effects[j].SetActive(true);
            }
            float time = 0f;
            // Scale reaches one at 0.25 s because time is multiplied by 4; at 0.125 s the item is
            // at half scale.
            while (time < 0.25f)
            {
                time += Time.deltaTime;
                rewardItems[i].transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, time * 4);
                yield return null;
            }
        }
    }

    private IEnumerator ShowRewardWithBox(List<RewardItem> rewardItems, List<Reward> rewards, System.Action action = null)
    {
        yield return new WaitForSeconds(0.2f);
        // The mask stays up for the whole flight sequence and is dropped after the last item
        // lands.
        rewardMask.SetActive(true);
        flyReward.gameObject.SetActive(false);

        for (int i = 0; i < rewardItems.Count; i++)
        {
            flyReward.gameObject.SetActive(true);
            flyReward.transform.localScale = Vector3.zero;
            flyReward.transform.localPosition = Vector3.zero;
            flyReward.SendMessage("InitPrefabItem", rewards[i]);
            // Distance is measured once so a speed of distance * 4 per second covers it in 0.25 s,
            // e.g. 200 units at 800 per second; MoveTowards stops at the target rather than
            // overshooting.
            float distance = Vector3.Distance(flyReward.transform.position, rewardItems[i].transform.position);
            float time = 0f;
            while (time < 0.25f)
            {
                time += Time.deltaTime;
                flyReward.transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, time * 4);
                flyReward.transform.position = Vector3.MoveTowards(flyReward.transform.position, rewardItems[i].transform.position, distance * 4 * Time.deltaTime);
                yield return null;
            }

            flyReward.gameObject.SetActive(false);
            rewardItems[i].gameObject.SetActive(true);
            List<GameObject> effects = CommonTool.GetGameObjectsContainName(rewardItemList[i].transform.parent.gameObject, "_Effect");
            for (int j = 0; j < effects.Count; j++)
            {
                effects[j].SetActive(true);
            }
            // The callback fires only after the first item lands, then is nulled so later items
            // don't run it again.
            if (action != null)
            {
                action();
                action = null;
            }
        }
        rewardMask.SetActive(false);
    }

    private void RebuyBrickBox()
    {
        Reward reward = GameManager.Instance.BuyBrickBox(false);

        // A reward is shown only when the purchase returns one; it goes in as a one-item list with
        // init false, so the existing panel and slot list are kept.
        if (reward != null)
        {
            List<Reward> rewards = new List<Reward>();
            rewards.Add(reward);
            InitReward(rewards, BoxType.BrickBox, false);
        }
    }
}
