/*
 * Button for one park on the park-switching panel. Lock and selection state are read live from
 * GameManager on each access. Refresh copies them onto the lock and selected icons, but nothing
 * here calls Refresh.
 */
using HedgehogTeam.EasyTouch;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// 场景切换面板按钮
/// </summary>
[RequireComponent(typeof(Button))]
public class SwitchParkItem : MonoBehaviour
{
    [SerializeField]
    private Park parkId;

    [SerializeField]
    private Image imgLock;

    [SerializeField]
    private Image imgSelected;

    [SerializeField]
    private GameObject parentLayer;

    /// <summary>
    /// 是否锁定状态？
    /// </summary>
    public bool isLock
    {
        get { return !GameManager.Instance.IsUnlockPark(parkId); }
    }

    /// <summary>
    /// 是否当前场景？
    /// </summary>
    public bool isSelected
    {
        get { return GameManager.Instance.CurPark == (int)parkId; }
    }

    protected void Start()
    {
        Button btn = GetComponent<Button>();
        btn.onClick.AddListener(() =>
        {
            // Clicking the current park only closes parentLayer. An unlocked park becomes CurPark,
            // SwitchPark runs and the panel closes. A locked park does nothing and the panel stays
            // open.
            if (isSelected)
            {
                parentLayer.SetActive(false);
                return;
            }

            if (!isLock)
            {
                GameManager.Instance.CurPark = (int)parkId;
                GameManager.Instance.SwitchPark();
                parentLayer.SetActive(false);
            }
        });
    }

    public void Refresh()
    {
        imgSelected.gameObject.SetActive(isSelected);
        imgLock.gameObject.SetActive(isLock);
    }
}
