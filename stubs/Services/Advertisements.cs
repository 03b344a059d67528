/*
 * Stand-in for the ads service (UnityEngine.Advertisements, the legacy Advertisement API). Every
 * placement is always ready; Show "plays" an ad for one second of real (unscaled) frame time, the
 * game paused or not, then reports ShowResult.Finished to the options' resultCallback. A second
 * Show while one is playing fails, as the service does.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public string gamerSid { get; set; }
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        /// <summary>How long an ad plays, in unscaled seconds of frame time.</summary>
        const float AdSeconds = 1f;

        static ShowOptions playing;
        static float remaining;
        static readonly List<ShowOptions> failed = new List<ShowOptions>();
        static bool hooked;

        public static bool isShowing => playing != null;

        public static bool IsReady() => true;
        public static bool IsReady(string placementId) => true;

        public static void Show() => Show(null, null);
        public static void Show(string placementId) => Show(placementId, null);
        public static void Show(ShowOptions showOptions) => Show(null, showOptions);
        public static void Show(string placementId, ShowOptions showOptions)
        {
            Hook();
            showOptions = showOptions ?? new ShowOptions();
            if (playing != null)
            {
                Debug.LogWarning("Advertisement: an ad is already showing");
                failed.Add(showOptions);
                return;
            }
            Debug.Log("Advertisement: showing " + (placementId ?? "the default placement"));
            playing = showOptions;
            remaining = AdSeconds;
        }

        static void Hook()
        {
            if (hooked) return;
            hooked = true;
            Engine.frameHooks.Add(Tick);
        }

        // Each frame: answer refused shows, and finish the playing ad when its time is up.
        static void Tick()
        {
            if (failed.Count > 0)
            {
                ShowOptions[] refused = failed.ToArray();
                failed.Clear();
                foreach (ShowOptions o in refused) Report(o, ShowResult.Failed);
            }
            if (playing == null) return;
            remaining -= Time.unscaledDeltaTime;
            if (remaining > 0) return;
            ShowOptions done = playing;
            playing = null;
            Debug.Log("Advertisement: finished");
            Report(done, ShowResult.Finished);
        }

        static void Report(ShowOptions o, ShowResult result)
        {
            try { o.resultCallback?.Invoke(result); }
            catch (Exception e) { Engine.Report(e); }
        }
    }
}
