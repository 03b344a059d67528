/*
 * Method attribute for the inspector that stores an optional button label in buttonName.
 */
using System;
using UnityEngine;

//检查属性面板按钮
[AttributeUsage(AttributeTargets.Method)]
public class InspectorButtonAttribute : PropertyAttribute
{
    public string buttonName;
    public InspectorButtonAttribute(string buttonName = "")
    {
        this.buttonName = buttonName;
    }
}
