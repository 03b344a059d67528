/*
 * Fills a reward slot with the goods icon looked up by the reward id and its count as text, such
 * as "x400".
 */
using UnityEngine;
using UnityEngine.UI;

public class WidgetReward : MonoBehaviour
{
    [SerializeField]
    Image icon;
    [SerializeField]
    Text info;
    
    public void SetAward(Reward item)
    {
        var good = GameManager.Instance.GetGoods(item.id);
        GameManager.Instance.InitImage(icon, good.icon);
        info.text = "x" + item.count;
    }
}
