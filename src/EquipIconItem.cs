/*
 * Turns pointer input on an equipment icon into tap, long-press and scroll. A press held 0.5 s
 * without the icon moving more than 0.1 horizontally opens the Equip detail window. A short, still
 * click selects the equipment, and drags are forwarded to the enclosing scroll rect. A drag that
 * moves the icon past the threshold closes the detail window.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EquipIconItem : MonoBehaviour, IPointerClickHandler, IDragHandler, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IEndDragHandler, IPointerExitHandler
{
    /// <summary>
    /// Static, so only one icon across all instances handles a press until a pointer up or exit
    /// resets it.
    /// </summary>
    private static bool isClicked = false;
    private float durationThreshold = 0.5f;
    private float distanceThreshold = 0.1f;

    private float duration = 0f;
    private bool isLongPress = false;

    private ScrollRect scrollRect;
    private Equip equip;
    /// <summary>
    /// World position at pointer down. The icon moves when the list scrolls, so a horizontal change
    /// here means a scroll rather than a press.
    /// </summary>
    private Vector3 position;

    private bool onDragOnce = false;

    void Start()
    {
        GameObject parent = CommonTool.GetParentByName(gameObject, "FittingRoomScrollRect");
        if (parent)
        {
            scrollRect = parent.GetComponent<ScrollRect>();
        }
        equip = GetComponentInParent<Equip>();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (isClicked)
        {
            return;
        }
        isClicked = true;
        GameManager.Instance.PlaySound(AudioID.ClickButton);

        isLongPress = false;
        position = transform.position;

        // Started and stopped by name so that StopCoroutine(string) can find it.
        StartCoroutine("TimeCounter");
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isClicked = false;
        isLongPress = false;
        StopCoroutine("TimeCounter");
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isClicked = false;
        isLongPress = false;
        StopCoroutine("TimeCounter");
        equip.OnEquipClickUp();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        onDragOnce = false;
        // Forwarding the drag events lets the list scroll even though the icon itself takes the
        // pointer events.
        scrollRect.OnBeginDrag(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!onDragOnce)
        {
            var curPosition = transform.position;
            var distance = Mathf.Abs(position.x - curPosition.x);
            if (distance > distanceThreshold)
            {
                onDragOnce = true;
                equip.OnEquipClickUp();
            }
        }

        scrollRect.OnDrag(eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        scrollRect.OnEndDrag(eventData);
    }

    IEnumerator TimeCounter()
    {
        duration = 0;
        while (duration < durationThreshold)
        {
            duration += Time.deltaTime;
            yield return null;
        }

        isLongPress = true;
        var curPosition = transform.position;

        var distance = Mathf.Abs(position.x - curPosition.x);
        if (distance <= distanceThreshold && isLongPress)
        {
            equip.OnEquipClickDown();
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        Debug.Log("OnPointerClick");

        var curPosition = transform.position;
        var distance = Mathf.Abs(position.x - curPosition.x);

        // duration is reset only when TimeCounter starts, so a click counts as a tap only if less
        // than 0.5 s of frame time had built up.
        if (distance <= distanceThreshold && duration < durationThreshold)
        {
            equip.OnEquipClicked();
        }

    }
}
