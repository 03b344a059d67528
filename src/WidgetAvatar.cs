/*
 * Shows a rank image by picking numberSprites[number], where 0 is first place; an out-of-range
 * number logs a warning and keeps the current sprite.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 小人小地图上的头像或名次,显示第1名或第1名...
/// </summary>
public class WidgetAvatar : MonoBehaviour
{
    [SerializeField]
    Image icon;
    [SerializeField]
    Sprite[] numberSprites;

    public void SetNumber(int number)
    {
        if (number >= 0 && number < numberSprites.Length)
        {
            icon.sprite = numberSprites[number];
        }
        else
        {
            Debug.LogWarning("小地图上的名次图片不存在:" + number);
        }
    }
}
