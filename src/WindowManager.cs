/*
 * Static front end for UI windows placed under the Canvas this component sits on. Every call goes
 * through m_instance, which is set in Awake, so a WindowManager must have awoken first. Windows
 * are loaded from Resources/UI by name and instantiated under the canvas. Plain Show and dialogs
 * are independent of each other, while Goto and GoBack keep a navigation stack in which each new
 * window sits one depth above the one it replaces.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

[RequireComponent(typeof(Canvas))]
public sealed class WindowManager : MonoBehaviour
{
    private static WindowManager m_instance;

    void Awake()
    {
        m_instance = this;
    }

    /// <summary>
    /// 创建窗口
    /// </summary>
    public static Window CreateWindow(string uiName)
    {
        var wnd = Resources.Load("UI/" + uiName);
        if (!wnd) Debug.LogError("Load ui fail:" + uiName);
        // Instantiate returns an Object, so the cast to GameObject needs the resource to be a
        // prefab.
        var instance = Instantiate(wnd, m_instance.transform) as GameObject;
        instance.SetActive(true);
        var window = instance.GetComponent<Window>();
        if (!window) Debug.LogError("Not found Window component: " + uiName);
        return window;
    }

    /// <summary>
    /// 创建窗口并显示
    /// </summary>
    public static Window Show(string uiName, Window.UIMode mode = Window.UIMode.Singleton, int depth = 0)
    {
        Window window = CreateWindow(uiName);
        window.Show(mode, depth);
        return window;
    }

    /// <summary>
    /// 泛型方式. 创建窗口并显示
    /// </summary>
    public static T Show<T>(Window.UIMode mode = Window.UIMode.Singleton, int depth = 0) where T : MonoBehaviour
    {
        // The generic forms use the type name as the resource name, so the prefab and the script
        // must share a name.
        string uiName = typeof(T).Name;
        Window window = Show(uiName, mode, depth);
        return window.GetComponent<T>();
    }

    /// <summary>
    /// 关闭窗口
    /// </summary>
    public static void CloseWindow(GameObject go)
    {
        var win = go.GetComponent<Window>();
        if (win != null)
        {
            win.Close();
        }
        else
        {
            Destroy(go.gameObject);
        }
    }

    /// <summary>
    /// 关闭所有窗口
    /// </summary>
    public static void CloseAllWindow()
    {
        var wins = m_instance.GetComponentsInChildren<Window>();
        for (int i = 0; i < wins.Length; i++)
        {
            wins[i].Close();
        }
    }

    private static Stack<Window> uiStack = new Stack<Window>();
    /// <summary>
    /// 跳转UI,顺序打开界面,返回时关闭当前界面打开上一个界面
    /// </summary>
    public static Window Goto(string uiName)
    {
        int depth = 0;
        if (uiStack.Count > 0)
        {
            var win = uiStack.Peek(); //得到栈顶元素
            win.DoNavigateClose(); //关闭栈顶元素
            // Example: if the top window has depth 2, the new window is shown at depth 3.
            depth = win.depth;
        }

        var newWin = CreateWindow(uiName);
        newWin.Show(Window.UIMode.Navigator, depth + 1); //打开新UI
        uiStack.Push(newWin);
        return newWin;
    }

    /// <summary>
    /// 跳转UI,顺序打开界面,返回时关闭当前界面打开上一个界面
    /// </summary>
    public static T Goto<T>() where T : MonoBehaviour
    {
        string uiName = typeof(T).Name;
        var window = Goto(uiName);
        return window.GetComponent<T>();
    }

    /// <summary>
    /// 退回上一界面
    /// </summary>
    public static void GoBack()
    {
        if (uiStack.Count > 0)
        {
            var win = uiStack.Pop();
            // Subscribed before DoNavigateClose so the popped window is destroyed once its close
            // finishes. Windows left behind by Goto are only closed, not destroyed.
            win.OnCloseFinish += () => Destroy(win.gameObject);
            win.DoNavigateClose();
            if (uiStack.Count > 0)
            {
                var lastWin = uiStack.Peek();
                // The window below is shown again in Navigator mode, with no depth passed.
                lastWin.Show(Window.UIMode.Navigator);
            }
        }
    }

    /// <summary>
    /// 得到深度值最大的窗口
    /// </summary>
    public static int GetMaxWindowDepth()
    {
        var wins = m_instance.GetComponentsInChildren<Window>();
        // Returns 0 when no windows exist, so the first dialog gets depth 1.
        return wins.Length == 0 ? 0 : wins.Max(r => r.depth);
    }

    /// <summary>
    /// 根据名称显示对话框
    /// </summary>
    public static Window ShowDialogByName(string uiName)
    {
        Window window = CreateWindow(uiName);
        window.Show(Window.UIMode.Dialog, GetMaxWindowDepth() + 1);
        return window;
    }

    /// <summary>
    /// 泛型方式. 显示对话框
    /// </summary>
    public static T ShowDialog<T>() where T : MonoBehaviour
    {
        string uiName = typeof(T).Name;
        Window window = ShowDialogByName(uiName);
        return window.GetComponent<T>();
    }
}
