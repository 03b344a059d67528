/*
 * PlayCoin plays CoinAnimation on this object's Animation; OnReset stops every animation on it.
 */
using UnityEngine;

public class ItemRotate : MonoBehaviour
{
	public void PlayCoin()
    {
        GetComponent<Animation>().Play("CoinAnimation");
    }

	public void OnReset()
    {
        GetComponent<Animation>().Stop();
    }
}
