/*
 * Places one avatar per racer along the widget's height by track progress, with avatars[i]
 * following racers[i]. The player's rank is shown on avatars[0], whose WidgetAvatar is cached in
 * Start along with the widget height.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WidgetMiniMap : MonoBehaviour
{
    [SerializeField]
    RectTransform[] avatars;
    WidgetAvatar playerAvatar;
    float mapDistance;

    public void ResetMiniMap()
    {
        playerAvatar.SetNumber(0);
        for (int i = 0; i < avatars.Length; i++)
        {
            var pos = avatars[i].anchoredPosition;
            pos.y = 0;
            avatars[i].anchoredPosition = pos;
        }
    }

    public void UpdatePosition(List<RacePlayer> racers)
    {
        float posStart = RaceController.Instance.posStart;
        float posEnd = RaceController.Instance.posEnd;
        int playerRank = 0;
        // The player is taken to be racers[0], and the rank counts other racers further along z,
        // so 0 means leading.
        float playerPos = racers[0].transform.position.z;

        for (int i = 0; i < racers.Count; i++)
        {
            float posEntity = racers[i].transform.position.z;

            if (!racers[i].isPlayer)
            {
                if (posEntity > playerPos)
                    playerRank++;
            }

            // InverseLerp clamps to 0..1; with start 0, end 200, z 50 and a 400-unit-tall map, the
            // avatar sits at y 100.
            float percent = Mathf.InverseLerp(posStart, posEnd, posEntity);
            var pos = avatars[i].anchoredPosition;
            pos.y = Mathf.Lerp(0, mapDistance, percent);
            avatars[i].anchoredPosition = pos;
        }

        playerAvatar.SetNumber(playerRank);
    }

    // Start is called before the first frame update
    void Start()
    {
        RectTransform rect = GetComponent<RectTransform>();
        playerAvatar = avatars[0].GetComponent<WidgetAvatar>();
        mapDistance = rect.rect.height;
        ResetMiniMap();
    }
}
