/*
 * Stand-in for the engine's audio: AudioSource and AudioClip hold state only; nothing sounds and
 * nothing is logged. A source "plays" from Play until Stop, or until its clip's length has passed
 * (game time) unless it loops. A view may give a placeholder clip as {name="Jump"; length=0.5}.
 */
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public AudioClip() { }
        /// <summary>Seconds; a view may set it for a placeholder clip.</summary>
        public float length { get; internal set; }
    }

    public class AudioSource : Behaviour
    {
        AudioClip clipField;
        float volumeField = 1f;
        bool loopField;
        bool muteField;
        [NonSerialized] bool playing;
        [NonSerialized] float startTime;

        public AudioClip clip { get => clipField; set => clipField = value; }
        public float volume { get => volumeField; set => volumeField = Mathf.Clamp01(value); }
        public bool loop { get => loopField; set => loopField = value; }
        public bool mute { get => muteField; set => muteField = value; }

        public bool isPlaying =>
            playing && isActiveAndEnabled && clipField != null && (loopField || Time.time - startTime < clipField.length);

        public void Play()
        {
            playing = true;
            startTime = Time.time;
        }
        public void Stop() { playing = false; }
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }

        /// <summary>Plays a clip at a point in the world: here, nothing happens.</summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
    }
}
