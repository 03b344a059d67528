/*
 * Static switch for one effect object. The instance registered in Start is toggled by Show and
 * Hide, which do nothing until some Start has run.
 */
using UnityEngine;

public sealed class SprintLine : MonoBehaviour
{
    [SerializeField]
    GameObject fx;


    static SprintLine instance;

    void Start()
    {
        instance = this;
    }

    public static void Show()
    {
        if (instance != null)
        {
            instance.fx.SetActive(true);
        }
    }

    public static void Hide()
    {
        if (instance != null)
        {
            instance.fx.SetActive(false);
        }
    }
}
