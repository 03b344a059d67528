/*
 * While the fitting room is open, destroys itself once another id in its hundred is current, e.g.
 * 312 against 305.
 */
using UnityEngine;

public class EquipCheckItem : MonoBehaviour
{
    public int equipID;

    void Update()
    {
        if (GameManager.Instance.IsWrapperActive(GuiFrameID.FittingRoomFrameWrapper) && equipID != GameManager.Instance.CurEquipID && equipID/100 == GameManager.Instance.CurEquipID/100)
        {
            Destroy(gameObject);
        }
    }
}
