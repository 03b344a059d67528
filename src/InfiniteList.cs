/*
 * A list of UI items under this object, one row per data entry. InitList makes each row from the
 * GUI item named itemName (through GameManager.GetGuiItem) and sends it InitPrefabItem with its
 * entry, in order. Rows from an earlier call are reused and shown again; the ones not needed, and
 * any other children, are hidden and destroyed, so only the new rows are shown. The long form also
 * passes a detail window to each row (InitDetailWin, before its data), reports each filled row to
 * a callback, can move the list back to where it started (the top of its scroll view), can add
 * the rows after the ones already there instead of replacing them, and sets whether the rows'
 * buttons can be pressed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InfiniteList : MonoBehaviour
{
    private RectTransform rectTransform;
    private Vector2 startPosition;

    void Awake()
    {
        rectTransform = transform as RectTransform;
        if (rectTransform != null)
        {
            startPosition = rectTransform.anchoredPosition;
        }
    }

    public void InitList(ArrayList data, string itemName)
    {
        InitList(data, itemName, null, null, false, false, true);
    }

    /// <param name="detailWin">sent to every row as InitDetailWin before its data; null sends nothing</param>
    /// <param name="onItemInit">called with each row's index and object once the row is filled; may be null</param>
    /// <param name="resetPosition">move the list back to where it started</param>
    /// <param name="append">keep the rows already shown and add the new ones after them</param>
    /// <param name="interactable">whether the buttons on the rows can be pressed</param>
    public void InitList(ArrayList data, string itemName, GameObject detailWin, System.Action<int, GameObject> onItemInit, bool resetPosition, bool append, bool interactable)
    {
        int count = data == null ? 0 : data.Count;

        List<GameObject> rows = new List<GameObject>();
        if (!append)
        {
            List<Transform> children = new List<Transform>();
            for (int i = 0; i < transform.childCount; i++)
            {
                children.Add(transform.GetChild(i));
            }
            for (int i = 0; i < children.Count; i++)
            {
                GameObject child = children[i].gameObject;
                if (rows.Count < count && IsRow(child, itemName))
                {
                    rows.Add(child);
                }
                else
                {
                    child.SetActive(false);
                    Destroy(child);
                }
            }
        }

        while (rows.Count < count)
        {
            GameObject row = GameManager.Instance.GetGuiItem(itemName);
            row.name = itemName;
            row.transform.SetParent(transform, false);
            rows.Add(row);
        }

        for (int i = 0; i < count; i++)
        {
            GameObject row = rows[i];
            row.SetActive(true);
            Button[] buttons = row.GetComponentsInChildren<Button>(true);
            SetInteractable(buttons, interactable);
            if (detailWin != null)
            {
                row.SendMessage("InitDetailWin", detailWin);
            }
            row.SendMessage("InitPrefabItem", data[i]);
            // A row filled in may enable its own buttons; a list that is not interactable wins.
            if (!interactable)
            {
                SetInteractable(buttons, false);
            }
            if (onItemInit != null)
            {
                onItemInit(i, row);
            }
        }

        if (resetPosition && rectTransform != null)
        {
            rectTransform.anchoredPosition = startPosition;
        }
    }

    // A row made by an earlier call, or an item of the same kind placed in the view.
    private static bool IsRow(GameObject child, string itemName)
    {
        if (child.name == itemName)
        {
            return true;
        }
        GuiItem item = child.GetComponent<GuiItem>();
        return item != null && item.GetType().Name == itemName;
    }

    private static void SetInteractable(Button[] buttons, bool interactable)
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].interactable = interactable;
        }
    }
}
