/*
 * Runs the game in this process as the engine would: loads the first scene, steps the frames and
 * plays the host's commands as input (tap, press, hold, release, type, pick, swipe, drag, pinch,
 * key, wait, screen). Before the player reads or touches the screen, pages shown in the last frame
 * are started, as the engine starts them before they can be touched.
 * In real time each frame takes a thirtieth of a second; otherwise (the tests) frames run at once,
 * waiting only for HTTP requests in flight so that the game sees the server's answers in order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using HedgehogTeam.EasyTouch;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace RunnerHost
{
    public class GameHost
    {
        public const float FrameTime = 1f / 30f;
        readonly bool realTime;
        GameObject held;

        public GameHost(bool realTime) { this.realTime = realTime; }

        /// <summary>Loads SceneLogin and runs the frames until the login screen is up.</summary>
        public void Boot()
        {
            Engine.Reset();
            SceneManager.ScenesFolder = System.IO.Path.Combine(AppContext.BaseDirectory, "Scenes");
            ViewLoader.FindType(typeof(GameManager).FullName);
            SceneManager.LoadNow("SceneLogin");
            Wait(0.5f);
        }

        public void Shutdown() => PlayerPrefs.Save();

        /// <summary>Steps n frames.</summary>
        public void Frames(int n)
        {
            for (int i = 0; i < n; i++)
            {
                DateTime start = DateTime.UtcNow;
                if (!realTime) UnityEngine.Networking.UnityWebRequest.WaitForRequests(TimeSpan.FromSeconds(15));
                Engine.Step(FrameTime);
                if (realTime)
                {
                    TimeSpan left = TimeSpan.FromSeconds(FrameTime) - (DateTime.UtcNow - start);
                    if (left > TimeSpan.Zero) Thread.Sleep(left);
                }
            }
        }

        public void Wait(float seconds) => Frames(Math.Max(1, (int)Math.Round(seconds / FrameTime)));

        /// <summary>Plays one command line and returns what it prints (only `screen` and errors print).</summary>
        public string Do(string line)
        {
            string[] w = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0 || w[0].StartsWith("#")) return "";
            Engine.RunPendingStarts();
            try
            {
                switch (w[0])
                {
                    case "screen": return Screen();
                    case "wait": Wait(F(w[1])); return "";
                    case "tap": return Act(w[1], w.Length > 2 ? w[2] : null, go => UIInput.Tap(go) || Click3D(go));
                    case "press":
                        string[] p = (w.Length > 2 ? w[2] : "0.5").Split(' ');
                        return Act(w[1], p.Length > 1 ? p[1] : null, go =>
                        {
                            UIInput.Press(go);
                            Wait(F(p[0]));
                            UIInput.Release(go);
                            return true;
                        });
                    case "hold":
                        Release();
                        return Act(w[1], w.Length > 2 ? w[2] : null, go =>
                        {
                            UIInput.Press(go);
                            held = go;
                            return true;
                        });
                    case "release": Release(); Frames(2); return "";
                    case "type":
                        return Act(w[1], null, go =>
                        {
                            InputField f = go.GetComponent<InputField>();
                            if (f == null) return false;
                            f.text = w.Length > 2 ? w[2] : "";
                            return true;
                        });
                    case "pick":
                        return Act(w[1], null, go =>
                        {
                            Dropdown d = go.GetComponent<Dropdown>();
                            if (d == null) return false;
                            d.value = int.Parse(w[2]);
                            return true;
                        });
                    case "swipe": Swipe(w[1]); return "";
                    case "drag":
                        string[] d2 = (w[1] + " " + (w.Length > 2 ? w[2] : "0")).Split(' ');
                        EasyTouch.SimulateDrag(new Vector2(F(d2[0]), F(d2[1])));
                        Frames(2);
                        return "";
                    case "pinch": EasyTouch.SimulatePinch(F(w[1])); Frames(2); return ""; 
                    case "key":
                        Input.SimulateKeyDown((KeyCode)Enum.Parse(typeof(KeyCode), w[1]));
                        Frames(1);
                        Input.ReleaseKeys();
                        Frames(1);
                        return "";
                    default: return $"unknown command: {w[0]}\n";
                }
            }
            catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
            {
                return $"bad command: {line} ({e.Message})\n";
            }
        }

        static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        // Acts on the named object: the Nth of that name (from 1) in the order `screen` lists them, or the one on top.
        string Act(string name, string nth, Func<GameObject, bool> act)
        {
            GameObject go = nth == null ? Find(name) : Ordered().Where(g => g.name == name && !Culled(g)).ElementAtOrDefault(int.Parse(nth) - 1);
            if (go == null) return $"no active {name}{(nth == null ? "" : " " + nth)}\n";
            bool taken = act(go);
            Frames(2);
            return taken ? "" : $"{name} does not take that\n";
        }

        // Lifts the finger that `hold` left on the screen.
        void Release()
        {
            UIInput.Release(held);
            held = null;
        }

        static bool Click3D(GameObject go)
        {
            if (go.GetComponent<Collider>() == null) return false;
            go.SendMessage("OnMouseUpAsButton", null, SendMessageOptions.DontRequireReceiver);
            return true;
        }

        /// <summary>The active object of that name that is drawn last (the one on top), if any.</summary>
        public static GameObject Find(string name) =>
            Ordered().Where(g => g.name == name).LastOrDefault();

        /// <summary>All active objects, roots in creation order, each hierarchy in order.</summary>
        public static IEnumerable<GameObject> Ordered() =>
            UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.root).Distinct()
                .SelectMany(r => Engine.Walk(r.gameObject, false));

        void Swipe(string dir)
        {
            Vector2 delta;
            switch (dir)
            {
                case "left": delta = new Vector2(-300, 0); break;
                case "right": delta = new Vector2(300, 0); break;
                case "up": delta = new Vector2(0, 300); break;
                case "down": delta = new Vector2(0, -300); break;
                default: throw new ArgumentException("swipe left|right|up|down");
            }
            Vector2 start = new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f);
            const int steps = 4;
            for (int i = 0; i <= steps; i++)
            {
                TouchPhase phase = i == 0 ? TouchPhase.Began : i == steps ? TouchPhase.Ended : TouchPhase.Moved;
                Input.SimulateTouches(new Touch
                {
                    fingerId = 0, phase = phase, position = start + delta * ((float)i / steps),
                    deltaPosition = i == 0 ? Vector2.zero : delta / steps, deltaTime = FrameTime, tapCount = 1
                });
                Frames(1);
            }
            EasyTouch.SimulateSwipe(delta);
            Frames(1);
        }

        /// <summary>Whether the main camera leaves out the layer of the object's canvas (the park's price tags outside build mode), or is off.</summary>
        static bool Culled(GameObject g)
        {
            Canvas c = g.GetComponentInParent<Canvas>();
            Camera cam = Camera.main;
            return c != null && c.gameObject.layer > 0 && (cam == null || (cam.cullingMask & (1 << c.gameObject.layer)) == 0);
        }

        /// <summary>What the screen shows: the pages, each active text, then the buttons that can be tapped.</summary>
        public string Screen()
        {
            var sb = new StringBuilder();
            var objects = Ordered().ToList();
            GameObject root = objects.FirstOrDefault(g => g.name.StartsWith("UIRoot"));
            var pages = root == null ? new List<string>() :
                root.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name.Replace("(Clone)", "")).ToList();
            pages.AddRange(objects.Where(g => g.GetComponent<UIRace>() != null).Select(g => g.name));
            sb.AppendLine("page: " + string.Join(" + ", pages));
            objects.RemoveAll(Culled);
            foreach (GameObject g in objects)
            {
                Text t = g.GetComponent<Text>();
                string shown = t != null && t.enabled ? t.text
                    : g.GetComponent<InputField>() is InputField f ? f.text
                    : g.GetComponent<Dropdown>() is Dropdown d && d.value < d.options.Count ? d.options[d.value].text : null;
                if (!string.IsNullOrEmpty(shown)) sb.AppendLine($"{g.name}: {shown.Replace("\n", " ")}");
            }
            var buttons = new List<string>();
            foreach (GameObject g in objects)
            {
                if (g.GetComponent<Button>() is Button b && b.enabled && b.interactable && !UIInput.Covered(g)) buttons.Add(g.name);
                else if (g.GetComponent<Toggle>() is Toggle tg && tg.enabled && tg.interactable && !UIInput.Covered(g)) buttons.Add(g.name + (tg.isOn ? "[x]" : "[ ]"));
            }
            sb.AppendLine("buttons: " + string.Join(" ", buttons));
            return sb.ToString();
        }
    }
}
