/*
 * Flags whether a building is active; OnReset clears the flag and unparents it.
 */
using UnityEngine;
using RootMotion.FinalIK;

public class Building : MonoBehaviour
{
    [HideInInspector]
    public bool buildingActive;

    public void OnReset()
    {
        this.buildingActive = false;
        this.transform.parent = null;
    }
}
