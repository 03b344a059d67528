/*
 * Score pickup worth 10 points, 20 while the player's double-score timer runs, shown as one single
 * piece or a set of double pieces. Awake saves each double piece's rest position, OnEnable chooses
 * the look, and OnDisable stops animations and moves the pieces back so a later enable starts from
 * that layout. SwitchStatus animates between the two looks, StartAbsorb pulls the item toward a
 * magnet, and ItemGet scores, spawns the effect and hides the item.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ItemScore : Item
{
    public GameObject singleScore;
    public List<GameObject> doubleScore;
    public GameObject effectHit;

    /// <summary>
    /// Rest local positions of doubleScore, index-matched; filled once in Awake and used to restore
    /// the layout.
    /// </summary>
    List<Vector3> doublePosList;

    int scoreAdd = 10;

    void Awake()
    {
        doublePosList = new List<Vector3>();
        for (int i = 0; i < doubleScore.Count; i++)
        {
            doublePosList.Add(doubleScore[i].transform.localPosition);
        }
    }

    void OnEnable()
    {
        // Without a player controller the item starts in its single look; otherwise
        // TimeDoubleScore above zero selects the double pieces.
        if (GameManager.Instance.PlayerCtrl)
        {
            singleScore.SetActive(GameManager.Instance.PlayerCtrl.TimeDoubleScore <= 0);
            for (int i = 0; i < doubleScore.Count; i++)
            {
                doubleScore[i].SetActive(GameManager.Instance.PlayerCtrl.TimeDoubleScore > 0);
            }
        }
        else
        {
            singleScore.SetActive(true);
            for (int i = 0; i < doubleScore.Count; i++)
            {
                doubleScore[i].SetActive(false);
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

        HitScore();

        GameManager.Instance.PlaySound(AudioID.Gold);
    }

    /// <summary>
    /// Adds scoreAdd, 10, or 20 while TimeDoubleScore is above zero. Coroutines are stopped before
    /// hiding so a running absorb or status animation leaves the collected item alone.
    /// </summary>
    void HitScore()
    {
        if (GameManager.Instance.PlayerCtrl.TimeDoubleScore <= 0)
        {
            GameManager.Instance.score += scoreAdd;
        }
        else
        {
            GameManager.Instance.score += scoreAdd * 2;
        }

        StopAllCoroutines();

        initEffect(effectHit);

        HideObj();
    }

    public void PlayScore()
    {
        Animation score = null;
        for (int i = 0; i < doubleScore.Count; i++)
        {
            score = doubleScore[i].GetComponent<Animation>();
            if (score)
                score.Play("CoinAnimation");
        }

        score = singleScore.GetComponent<Animation>();
        if (score)
            score.Play("CoinAnimation");
    }

    /// <summary>
    /// Stops CoinAnimation on every piece that has an Animation and moves double pieces back to
    /// their saved spots; OnDisable calls it so a disabled item is ready for reuse.
    /// </summary>
    public void OnReset()
    {
        Animation score = null;
        for (int i = 0; i < doubleScore.Count; i++)
        {
            score = doubleScore[i].GetComponent<Animation>();
            if (score)
            {
                score.Stop("CoinAnimation");
            }

            doubleScore[i].transform.localPosition = doublePosList[i];
        }

        score = singleScore.GetComponent<Animation>();
        if (score)
        {
            score.Stop("CoinAnimation");
        }
    }

    public void StartAbsorb(GameObject targetObj)
    {
        StartCoroutine(UseAbsorb(targetObj));
    }

    /// <summary>
    /// Each frame closes speed*2*smoothDeltaTime of the remaining gap, which Lerp clamps to the
    /// whole gap; it stops within 0.1 units, half the gold threshold.
    /// </summary>
    IEnumerator UseAbsorb(GameObject targetObj)
    {
        while (Vector3.Distance(transform.position, targetObj.transform.position) >= 0.1f)
        {
            transform.position = Vector3.Lerp(transform.position, targetObj.transform.position, GameManager.Instance.speed * 2 * Time.smoothDeltaTime);
            yield return 0;
        }
        yield return 0;
    }

    /// <summary>
    /// Unlike ItemGold there is no high-item rule: every call starts the animation.
    /// </summary>
    public void SwitchStatus(bool isDouble)
	{
        StartCoroutine(StatusCoroutine(isDouble));
    }

    /// <summary>
    /// Both directions run for about 0.5 s at 0.6 units per second, so pieces move at most about
    /// 0.3 units before the final snap: a piece saved at x = 0.4 spreads from 0 to about 0.3, then
    /// snaps to 0.4.
    /// </summary>
    IEnumerator StatusCoroutine(bool isDouble)
    {
        float moveTime = 0;

        if (isDouble)
        {
            for (int i = 0; i < doubleScore.Count; i++)
            {
                doubleScore[i].transform.localPosition = new Vector3(0, doublePosList[i].y, doublePosList[i].z);
                doubleScore[i].SetActive(true);
            }

            singleScore.SetActive(false);

            while (moveTime < 0.5f)
            {
                moveTime += Time.deltaTime;

                for (int i = 0; i < doubleScore.Count; i++)
                {
                    doubleScore[i].transform.localPosition = Vector3.MoveTowards(doubleScore[i].transform.localPosition, doublePosList[i], 0.6f * Time.deltaTime);
                }

                yield return null;
            }

            for (int i = 0; i < doubleScore.Count; i++)
            {
                doubleScore[i].transform.localPosition = doublePosList[i];
            }
        }
        else
        {

            // Folding back aims each piece at x = 0 on its saved y and z, then the single piece
            // replaces them and positions are restored for next time.
            List<Vector3> posList = new List<Vector3>();
            for (int i = 0; i < doubleScore.Count; i++)
            {
                posList.Add(new Vector3(0, doublePosList[i].y, doublePosList[i].z));
            }

            while (moveTime < 0.5f)
            {
                moveTime += Time.deltaTime;

                for (int i = 0; i < doubleScore.Count; i++)
                {
                    doubleScore[i].transform.localPosition = Vector3.MoveTowards(doubleScore[i].transform.localPosition, posList[i], 0.6f * Time.deltaTime);
                }

                yield return null;
            }


            singleScore.SetActive(true);
            for (int i = 0; i < doubleScore.Count; i++)
            {
                doubleScore[i].SetActive(false);

                doubleScore[i].transform.localPosition = doublePosList[i];
            }
        }
    }
}
