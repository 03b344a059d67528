using UnityEngine;
using RootMotion.FinalIK;

public class Building : MonoBehaviour
{
    [HideInInspector]
    public bool buildingActive;

    [HideInInspector]
    public void OnReset()
    {
        this.buildingActive = false;
        this.transform.parent = null;
    }
}
