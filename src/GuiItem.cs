/*
 * The base of the UI items that show one row of data: a shop card, a mission, a reward, an
 * equipment or pet skill row. The data arrives through InitPrefabItem (and a detail window
 * through InitDetailWin), usually by SendMessage. InitGui may run on every refill: each time it
 * maps the name of each object under the item, inactive ones included, to that object (the first
 * one wins when names repeat) and hands the map to OnStart and then to OnShowTextAndImage. Items
 * hook their own buttons.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class GuiItem : MonoBehaviour
{
    protected void InitGui()
    {
        Dictionary<string, GameObject> gameObjectDict = CommonTool.GetChildrenByName(gameObject);

        OnStart(gameObjectDict);
        OnShowTextAndImage(gameObjectDict);
    }

    protected virtual void InitPrefabItem(object data)
    {
    }

    protected virtual void InitDetailWin(GameObject detailWin)
    {
    }

    protected virtual void OnStart(Dictionary<string, GameObject> gameObjectDict)
    {
    }

    protected virtual void OnShowTextAndImage(Dictionary<string, GameObject> gameObjectDict)
    {
    }
}
