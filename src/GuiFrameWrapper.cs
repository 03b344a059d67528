/*
 * The base of every UI page. InitGui maps the name of each object under the page, inactive ones
 * included, to that object (the first one wins when names repeat), hands the map to OnStart and
 * then to OnShowTextAndImage, and routes every Button click, Toggle change (on and off) and
 * Dropdown choice under the page to OnButtonClick, OnToggleClick and OnDropdownClick. A control is
 * hooked only once however often InitGui runs. Subclasses set id to their page's GuiFrameID.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public abstract class GuiFrameWrapper : MonoBehaviour
{
    public GuiFrameID id;

    // Controls already routed to this page, so a second InitGui adds no second listener.
    private HashSet<Component> hookedControls = new HashSet<Component>();

    protected void InitGui()
    {
        Dictionary<string, GameObject> gameObjectDict = CommonTool.GetChildrenByName(gameObject);

        OnStart(gameObjectDict);
        OnShowTextAndImage(gameObjectDict);

        HookControls();
    }

    private void HookControls()
    {
        Button[] buttons = GetComponentsInChildren<Button>(true);
        for (int i = 0; i < buttons.Length; i++)
        {
            Button btn = buttons[i];
            if (hookedControls.Add(btn))
            {
                btn.onClick.AddListener(() => OnButtonClick(btn));
            }
        }

        Toggle[] toggles = GetComponentsInChildren<Toggle>(true);
        for (int i = 0; i < toggles.Length; i++)
        {
            Toggle tgl = toggles[i];
            if (hookedControls.Add(tgl))
            {
                tgl.onValueChanged.AddListener((bool isOn) => OnToggleClick(tgl));
            }
        }

        Dropdown[] dropdowns = GetComponentsInChildren<Dropdown>(true);
        for (int i = 0; i < dropdowns.Length; i++)
        {
            Dropdown dpd = dropdowns[i];
            if (hookedControls.Add(dpd))
            {
                dpd.onValueChanged.AddListener((int index) => OnDropdownClick(dpd));
            }
        }
    }

    protected virtual void OnStart(Dictionary<string, GameObject> gameObjectDict)
    {
    }

    protected virtual void OnShowTextAndImage(Dictionary<string, GameObject> gameObjectDict)
    {
    }

    protected virtual void OnButtonClick(Button btn)
    {
    }

    protected virtual void OnToggleClick(Toggle tgl)
    {
    }

    protected virtual void OnDropdownClick(Dropdown dpd)
    {
    }
}
