/*
 * Drives one UI panel through show and close, firing one-shot callbacks at the start and end of
 * each. Show records the mode and an optional sort order, then activates the object. If an
 * Animator exists, Show sets its trigger and waits for the state to finish before the finish
 * callback; otherwise both callbacks fire at once. Close picks its path from the mode recorded by
 * the last Show. The close-finish step then hides a Singleton, destroys a Dialog and leaves a
 * Navigator as it is.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityExtensions;

public class Window : MonoBehaviour
{
    private const string StateShow = "Show";
    private const string StateClose = "Close";
    [HideInInspector]
    private UIMode _uiMode;
    private Animator animator;
    private int m_depth;

    public enum UIMode
    {
        Singleton,  //单例模式
        Navigator,  //导航
        Dialog      //对话框
    }

    public UIMode mode
    {
        get { return _uiMode; }
    }

    public int depth
    {
        get
        {
            return m_depth;
        }
        set
        {
            // Writing depth makes this object its own sorting canvas: overrideSorting lets
            // sortingOrder apply apart from the parent canvas, and the GraphicRaycaster keeps its
            // controls clickable. Depth 5 draws above a sibling at depth 3.
            m_depth = value;
            Canvas canvas = gameObject.GetComponent<Canvas>();
            if (canvas == null)
            {
                canvas = gameObject.AddComponent<Canvas>();
            }
            if (gameObject.GetComponent<GraphicRaycaster>() == null)
            {
                gameObject.AddComponent<GraphicRaycaster>();
            }
            canvas.overrideSorting = true;
            canvas.sortingOrder = depth;
        }
    }
    //显示开始、结束、关闭开始、结束回调
    public Action OnShowStart, OnShowFinish, OnCloseStart, OnCloseFinish;

    //初始化
    void Awake()
    {
        animator = GetComponent<Animator>();
    }

    void OnMessageShowStart()
    {
        if (OnShowStart != null)
        {
            // Each callback is cleared after it runs, so callers must assign it again before every
            // Show or Close they want to observe.
            OnShowStart();
            OnShowStart = null;
        }
    }

    void OnMessageShowFinish()
    {
        if (OnShowFinish != null)
        {
            OnShowFinish();
            OnShowFinish = null;
        }

    }

    void OnMessageCloseStart()
    {
        if (OnCloseStart != null)
        {
            OnCloseStart();
            OnCloseStart = null;
        }
    }

    void OnMessageCloseFinish()
    {
        if (OnCloseFinish != null)
        {
            OnCloseFinish();
            OnCloseFinish = null;
        }

        switch (_uiMode)
        {
            case UIMode.Singleton:
                gameObject.SetActive(false);
                break;
            case UIMode.Navigator:

                break;
            case UIMode.Dialog:
                Destroy(gameObject);
                break;
        }

    }
    /// <summary>
    /// Close reads the mode set here, so a window never shown closes as Singleton, the default enum
    /// value. A zOrder of 0 keeps the current depth: Show(UIMode.Dialog) leaves sortingOrder
    /// untouched, while Show(UIMode.Dialog, 10) sets it to 10.
    /// </summary>
    public void Show(UIMode mode = UIMode.Singleton, int zOrder = 0)
    {
        _uiMode = mode;

        if (zOrder != 0)
            depth = zOrder;

        gameObject.SetActive(true);

        if (animator == null)
        {
            OnMessageShowStart();
            OnMessageShowFinish();
        }
        else
        {

            OnMessageShowStart();
            // The same string serves as the trigger and as the state name waited on.
            animator.SetTrigger(StateShow);
            StartCoroutine(animator.WaitStateFinish(StateShow, OnMessageShowFinish));
        }
    }

    /// <summary>
    /// Close path for navigation-mode windows, which Close itself skips; without an Animator it
    /// hides the object directly.
    /// </summary>
    public void DoNavigateClose()
    {
        if (animator == null)
        {
            OnMessageCloseStart();
            gameObject.SetActive(false);
            OnMessageCloseFinish();
        }
        else
        {
            OnMessageCloseStart();
            animator.SetTrigger(StateClose);
            StartCoroutine(animator.WaitStateFinish(StateClose, OnMessageCloseFinish));
        }
    }

    public void Close()
    {
        switch (mode)
        {
            case UIMode.Singleton:
                if (animator == null)
                {
                    OnMessageCloseStart();
                    gameObject.SetActive(false);
                    OnMessageCloseFinish();
                }
                else
                {
                    OnMessageCloseStart();
                    animator.SetTrigger(StateClose);
                    StartCoroutine(animator.WaitStateFinish(StateClose, OnMessageCloseFinish));
                }
                break;
            case UIMode.Navigator:
                break;
            case UIMode.Dialog:
                if (animator == null)
                {
                    OnMessageCloseStart();
                    gameObject.SetActive(false);
                    OnMessageCloseFinish();
                    Destroy(gameObject);
                }
                else
                {
                    OnMessageCloseStart();
                    animator.SetTrigger(StateClose);
                    StartCoroutine(animator.WaitStateFinish(StateClose, OnMessageCloseFinish));
                }
                break;

            default:
                OnMessageCloseStart();
                gameObject.SetActive(false);
                OnMessageCloseFinish();
                break;
        }

    }

}
