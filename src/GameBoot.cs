/*
 * Waits a tenth of a second after start, then asks GameManager to switch to the login frame
 * wrapper.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameBoot : MonoBehaviour
{
    // Use this for initialization
    private IEnumerator Start()
    {
        yield return new WaitForSeconds(0.1f);
        GameManager.Instance.SwitchWrapper(GuiFrameID.LoginFrameWrapper);
    }
}
