/*
 * Debug buttons for the race. One forces RaceEnd, one appends the main player's save data to the
 * current track's data list when a track is loaded, and two run a one-second UIFade fade in and
 * fade out.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;

public class UITest : MonoBehaviour
{
    [SerializeField]
    Button btnEndTest;
    [SerializeField]
    Button btnSave;
    [SerializeField]
    Button btnTest1;
    [SerializeField]
    Button btnTest2;
    
    void Start()
    {
        btnEndTest.onClick.AddListener(() =>
        {
            RaceController.Instance.RaceEnd();
        });

        btnSave.onClick.AddListener(() =>
        {
            var player = RaceController.Instance.mainPlayer;
            var race = RaceController.Instance.curRaceTrackRes;
            if (race)
            {
                race.data.Add(player.SaveData());
            }
        });

        btnTest1.onClick.AddListener(() =>
        {
            UIFade.FadeIn(1f);
        });

        btnTest2.onClick.AddListener(() =>
        {
            UIFade.FadeOut(1f);
        });
    }
}
