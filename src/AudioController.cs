/*
 * A singleton that keeps the music and sound-effect switches in PlayerPrefs, both on by default,
 * and caches audio clips by AudioID. InitBackgroundMusic must run before MusicBackground is
 * assigned, because the setter toggles the main camera's AudioSource that it finds.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(AudioSource))]
public class AudioController
{
    private AudioController()
    {
        audioDict = new Dictionary<AudioID, AudioClip>();
    }
    
    private static AudioController instance = null;
    private AudioSource audioSource;
    private Dictionary<AudioID, AudioClip> audioDict;

    public static AudioController Instance {
        get {
            return instance ?? (instance = new AudioController());
        }
    }

    public bool MusicEffect
    {
        get {
            // Any stored value above zero counts as on.
            return PlayerPrefs.GetInt("MusicEffect", 1) > 0;
        }
        set {
            PlayerPrefs.SetInt("MusicEffect", value ? 1 : 0);
        }
    }

    public bool MusicBackground
    {
        get
        {
            return PlayerPrefs.GetInt("MusicBackground", 1) > 0;
        }
        set
        {
            PlayerPrefs.SetInt("MusicBackground", value ? 1 : 0);
            audioSource.enabled = value;
        }
    }

    public void InitBackgroundMusic() {
        audioSource = Camera.main.GetComponent<AudioSource>();
        audioSource.enabled = MusicBackground;
    }


    public AudioClip GetAudio(AudioID id) {
        AudioClip clip = null;
        if (audioDict.ContainsKey(id)) {
            clip = audioDict[id];
        }
        else {
            // On the first request, a prefab named after the AudioID is loaded from
            // Resources/Audio and its AudioSource clip is cached for later calls.
            GameObject audioPrefab = Resources.Load<GameObject>("Audio/" + id.ToString());
            clip = audioPrefab.GetComponent<AudioSource>().clip;
            audioDict.Add(id, clip);
        }
        return clip;
    }
}
