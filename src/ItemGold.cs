/*
 * Coin pickup with two looks: one single coin or a set of double-coin pieces, chosen by whether
 * the player's double-gold timer is running. Awake saves each double piece's rest position,
 * OnEnable picks the visible look, and OnDisable stops animations and restores positions so the
 * next enable starts from the same layout. SwitchStatus runs a half-second coroutine that spreads
 * the pieces out from the centre or folds them back, StartAbsorb pulls the coin toward a magnet,
 * and ItemGet adds the reward and hides the coin. Coins flagged isHigh are shown only while the
 * player is flying.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ItemGold : Item
{
    public GameObject singleGold;
    public List<GameObject> doubleGold;
    public GameObject effectHit;

    /// <summary>
    /// Set from code only; marks a coin that is visible only while the player's TimeFly is above
    /// zero.
    /// </summary>
    [HideInInspector]
    public bool isHigh = false;

    /// <summary>
    /// Rest local positions of doubleGold, index-matched; StatusCoroutine and OnReset move the
    /// pieces back to these.
    /// </summary>
    List<Vector3> doublePosList;

    int goldAdd = 1;

    void Awake()
    {
        doublePosList = new List<Vector3>();
        for (int i = 0; i < doubleGold.Count; i++)
        {
            doublePosList.Add(doubleGold[i].transform.localPosition);
        }
    }

	void OnEnable()
	{
        // Without a player controller every coin starts in its single look.
        if (GameManager.Instance.PlayerCtrl)
        {
			// High coins need flying: with TimeFly at zero both looks are hidden, so the coin
			// cannot be seen.
			if (isHigh)
			{
				if (GameManager.Instance.PlayerCtrl.TimeFly > 0)
				{
					singleGold.SetActive(GameManager.Instance.PlayerCtrl.TimeDoubleGold <= 0);
					for (int i = 0; i < doubleGold.Count; i++)
					{
						doubleGold[i].SetActive(GameManager.Instance.PlayerCtrl.TimeDoubleGold > 0);
					}
				}
				else
				{
					singleGold.SetActive(false);
					for (int i = 0; i < doubleGold.Count; i++)
					{
						doubleGold[i].SetActive(false);
					}
				}
			}
			else
			{
				singleGold.SetActive(GameManager.Instance.PlayerCtrl.TimeDoubleGold <= 0);
				for (int i = 0; i < doubleGold.Count; i++)
				{
					doubleGold[i].SetActive(GameManager.Instance.PlayerCtrl.TimeDoubleGold > 0);
				}
			}
        }
        else
        {
            singleGold.SetActive(true);
            for (int i = 0; i < doubleGold.Count; i++)
            {
                doubleGold[i].SetActive(false);
            }
        }
	}

	void OnDisable()
	{
        OnReset();
	}

	public override void ItemGet()
    {
        base.ItemGet();

        HitGold();

        GameManager.Instance.PlaySound(AudioID.Gold);
    }

    /// <summary>
    /// Adds goldAdd to both gold and score, doubled while TimeDoubleGold is above zero: 1 and 1
    /// normally, 2 and 2 during double gold.
    /// </summary>
    void HitGold()
    {
        if (GameManager.Instance.PlayerCtrl.TimeDoubleGold <= 0)
        {
            GameManager.Instance.gold += goldAdd;
            GameManager.Instance.score += goldAdd;
        }
        else
        {
            GameManager.Instance.gold += (goldAdd * 2);
            GameManager.Instance.score += (goldAdd * 2);
        }

        // Stopped before hiding so a running absorb or status animation no longer moves the
        // collected coin.
        StopAllCoroutines();

        initEffect(effectHit);

        HideObj();
    }

    public void PlayGold()
    {
        Animation gold = null;
        for (int i = 0; i < doubleGold.Count; i++)
        {
            gold = doubleGold[i].GetComponent<Animation>();
            if (gold)
                 gold.Play("CoinAnimation");
        }

        gold = singleGold.GetComponent<Animation>();
        if (gold)
            gold.Play("CoinAnimation");
    }

    public void OnReset()
    {
        Animation gold = null;
        for (int i = 0; i < doubleGold.Count; i++)
        {
            gold = doubleGold[i].GetComponent<Animation>();
            if (gold)
            {
                gold.Stop("CoinAnimation");
            }

            doubleGold[i].transform.localPosition = doublePosList[i];
        }

        gold = singleGold.GetComponent<Animation>();
        if (gold)
        {
            gold.Stop("CoinAnimation");
        }
    }

    public void StartAbsorb(GameObject targetObj)
    {
        StartCoroutine(UseAbsorb(targetObj));
    }

    /// <summary>
    /// Each frame moves the coin by speed*2*smoothDeltaTime of the remaining gap; with speed 10 and
    /// a 0.02 s frame that is 40% per frame, and Lerp clamps the fraction at 1, snapping the coin
    /// when it would go higher. It stops once within 0.2 units.
    /// </summary>
    IEnumerator UseAbsorb(GameObject targetObj)
    {
        while (Vector3.Distance(transform.position, targetObj.transform.position) >= 0.2f)
        {
            transform.position = Vector3.Lerp(transform.position, targetObj.transform.position, GameManager.Instance.speed * 2 * Time.smoothDeltaTime);
            yield return 0;
        }
        yield return 0;
    }

    /// <summary>
    /// Same choice as OnEnable's flying branch: true shows the single or double look by
    /// TimeDoubleGold, false hides both.
    /// </summary>
    public void ShowHighGold(bool isShow)
    {
        if (isShow)
        {
            singleGold.SetActive(GameManager.Instance.PlayerCtrl.TimeDoubleGold <= 0);
            for (int i = 0; i < doubleGold.Count; i++)
            {
                doubleGold[i].SetActive(GameManager.Instance.PlayerCtrl.TimeDoubleGold > 0);
            }
        }
        else {
            singleGold.SetActive(false);
            for (int i = 0; i < doubleGold.Count; i++)
            {
                doubleGold[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Turning double on skips high coins; turning it off animates high coins only while TimeFly is
    /// above zero, and normal coins always.
    /// </summary>
    public void SwitchStatus(bool isDouble)
	{
        if (isDouble && !isHigh)
        {
            StartCoroutine(StatusCoroutine(isDouble));
        }
        else if (!isDouble)
        {
			if (isHigh)
			{
                if (GameManager.Instance.PlayerCtrl.TimeFly > 0)
				    StartCoroutine(StatusCoroutine(isDouble));
			}
			else
			{
                StartCoroutine(StatusCoroutine(isDouble));
            }
        }

    }

	/// <summary>
	/// Both directions run for about 0.5 s at 0.6 units per second, so pieces travel at most about
	/// 0.3 units before the final snap: a piece saved at x = 0.5 spreads from 0 to about 0.3, then
	/// snaps to 0.5.
	/// </summary>
	IEnumerator StatusCoroutine(bool isDouble)
	{
        float moveTime = 0;

        if (isDouble)
        {
            for (int i = 0; i < doubleGold.Count; i++)
            {
                // Pieces start stacked at x = 0 on their saved y and z, then spread toward their
                // saved positions.
                doubleGold[i].transform.localPosition = new Vector3(0, doublePosList[i].y, doublePosList[i].z);
                doubleGold[i].SetActive(true);
            }

            singleGold.SetActive(false);

            while (moveTime < 0.5f)
            {
                moveTime += Time.deltaTime;

                for (int i = 0; i < doubleGold.Count; i++)
                {
                    doubleGold[i].transform.localPosition = Vector3.MoveTowards(doubleGold[i].transform.localPosition, doublePosList[i], 0.6f * Time.deltaTime);
                }

                yield return null;
            }

            for (int i = 0; i < doubleGold.Count; i++)
            {
                doubleGold[i].transform.localPosition = doublePosList[i];
            }
        }
        else {

            // Folding back aims each piece at x = 0, then the single coin replaces the pieces and
            // their positions are restored for the next switch.
            List<Vector3> posList = new List<Vector3>();
            for (int i = 0; i < doubleGold.Count; i++)
            {
                posList.Add(new Vector3(0, doublePosList[i].y, doublePosList[i].z));
            }

            while (moveTime < 0.5f)
            {
                moveTime += Time.deltaTime;

                for (int i = 0; i < doubleGold.Count; i++)
                {
                    doubleGold[i].transform.localPosition = Vector3.MoveTowards(doubleGold[i].transform.localPosition, posList[i], 0.6f * Time.deltaTime);
                }

                yield return null;
            }


            singleGold.SetActive(true);
            for (int i = 0; i < doubleGold.Count; i++)
            {
                doubleGold[i].SetActive(false);

                doubleGold[i].transform.localPosition = doublePosList[i];
            }
        }
    }
}
