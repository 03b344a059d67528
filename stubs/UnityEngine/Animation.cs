/*
 * Stand-in for the engine's animation: RuntimeAnimatorController (the text of a .controller file),
 * Animator (a plain state machine run from that text, with no poses), AnimatorStateInfo,
 * StateMachineBehaviour and the legacy Animation component (Play/Stop by name, state only).
 *
 * ---- The .controller format ----
 * One statement a line; blank lines and text after '#' (or a line starting with //) are ignored.
 *   param NAME VALUE      a parameter's starting value: a number, true, false or Enum.Member (an
 *                         enum of the game, e.g. AniStatus.Run). Unlisted parameters start at 0.
 *   param NAME trigger    declares a trigger (one set by SetTrigger is a trigger anyway).
 *   state NAME [options]  a state the code needs. Options, in any order:
 *       layer=N           its layer (default 0). Each layer has its own current state.
 *       length=SECONDS    the clip's length (default 1). 0: it ends on its first frame.
 *       loop              it loops; otherwise it ends when normalizedTime reaches 1.
 *       next=STATE        the state (same layer) it goes to when it ends. A non-looping state
 *                         without next stays at its end, normalizedTime growing past 1.
 *       default           its layer starts in it (a layer without one starts empty).
 *       speed=X           a speed multiplier: a number, or the name of a float parameter.
 *       behaviours=A,B    StateMachineBehaviour classes of the game, made once per Animator.
 *   when COND [&& COND]... [from STATE[,STATE]...]
 *                         under a state: enter it when all the conditions hold, from any state of
 *                         its layer (never from itself), or only from the states listed. Several
 *                         when lines for one state are alternatives.
 *   COND is PARAM OP VALUE (OP: == != > < >= <=), PARAM (true, or a set trigger) or !PARAM.
 *   A trigger in a condition is reset when its transition is taken.
 *
 * ---- How it runs ----
 * A layer's transitions are checked in file order and the first one that holds is taken; after a
 * state is entered they are checked again (so DeadStart -> Dead2 happens at once), at most ten
 * times a layer, so two states whose conditions hold together (which a controller should avoid)
 * cannot loop forever. They are checked when a parameter is set (at once, or just after the
 * behaviour callback that set it), after Play/CrossFade/PlayInFixedTime, and each frame, in an
 * Engine frame hook (after Update), which also advances each current state:
 * normalizedTime += Time.deltaTime * animator.speed * state speed / length, calls OnStateUpdate
 * with it, and then moves a non-looping state that reached 1 to its next state. On a change,
 * OnStateExit(old) comes before OnStateEnter(new). Play/CrossFade switch at once, without blending
 * (IsInTransition is always false); a state is only restarted when a time is given.
 * An inactive or disabled Animator keeps its state and parameters and does not advance; an Animator
 * without a controller just keeps its parameters. Layer 0's full path is "Base Layer.NAME", layer
 * N's "Layer N.NAME".
 *
 * Example (state names and numbers are up to the controller's author):
 *   param RunSpeed 1
 *   state Run default loop length=0.8 speed=RunSpeed behaviours=PlayerRun
 *     when AniStatus == AniStatus.Run
 *   state Roll length=0.7 behaviours=PlayerRoll next=Run
 *     when AniStatus == AniStatus.Roll
 *   state JumpLeft length=0.4 behaviours=PlayerJumpLeft next=Run
 *     when AniStatus == AniStatus.JumpLeft
 *   state Alive layer=1 default loop
 *     when AniStatus == AniStatus.Run
 *   state DeadStart layer=1 length=0 behaviours=PlayerDeadLayer
 *     when AniStatus == AniStatus.Dead
 *   state Dead0 layer=1 length=1.2 behaviours=PlayerDead
 *     when DeadStatus == 0 from DeadStart
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        internal readonly string source;
        [NonSerialized] internal AnimatorModel model;
        public RuntimeAnimatorController(string source) { this.source = source; }
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public struct AnimatorStateInfo
    {
        readonly int shortHash, fullHash;
        readonly float time, clipLength;

        internal AnimatorStateInfo(AnimatorModel.State s, float normalizedTime)
        {
            shortHash = s.shortHash; fullHash = s.fullHash;
            time = normalizedTime; clipLength = s.length;
        }

        public float normalizedTime => time;
        public float length => clipLength;
        public int shortNameHash => shortHash;
        public int fullPathHash => fullHash;
        /// <summary>Whether the state is named so (its short name or its full path, "Base Layer.Run").</summary>
        public bool IsName(string name)
        {
            if (shortHash == 0 && fullHash == 0) return false;
            int h = Animator.StringToHash(name);
            return h == shortHash || h == fullHash;
        }
    }

    /// <summary>A parsed .controller file (see the top of this file).</summary>
    internal sealed class AnimatorModel
    {
        internal sealed class State
        {
            public string name;
            public int layer, shortHash, fullHash, line;
            public float length = 1f, speed = 1f;
            public int speedParam;            // 0: the fixed speed
            public bool loop, isDefault;
            public string nextName;
            public State next;
            public string[] behaviours = new string[0];
        }
        internal sealed class Condition
        {
            public int param;
            public string op;                 // "==", "!=", ">", "<", ">=", "<=", "true", "false"
            public float value;
        }
        internal sealed class Transition
        {
            public State target;
            public List<Condition> conditions = new List<Condition>();
            public List<string> fromNames;
            public HashSet<State> from;       // null: from any state
        }

        public readonly List<State> states = new List<State>();
        public readonly List<Transition>[] byLayer;
        public readonly Dictionary<int, float> defaults = new Dictionary<int, float>();
        public readonly HashSet<int> triggers = new HashSet<int>();
        public readonly int layerCount;

        static readonly Regex condRx = new Regex(@"^(!)?\s*([A-Za-z_]\w*)\s*(?:(==|!=|>=|<=|>|<)\s*(\S+))?$");

        AnimatorModel(List<State> states, List<Transition> transitions, int layers)
        {
            this.states = states;
            layerCount = layers;
            byLayer = new List<Transition>[layers];
            for (int i = 0; i < layers; i++) byLayer[i] = transitions.Where(t => t.target.layer == i).ToList();
        }

        public State Find(int hash, int layer)
        {
            foreach (State s in states)
                if ((layer < 0 || s.layer == layer) && (s.shortHash == hash || s.fullHash == hash)) return s;
            return null;
        }

        public static AnimatorModel Parse(string text, string source)
        {
            var states = new List<State>();
            var transitions = new List<Transition>();
            var defaults = new Dictionary<int, float>();
            var triggers = new HashSet<int>();
            State last = null;
            string[] lines = (text ?? "").Replace("\r", "").Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i];
                int hashMark = line.IndexOf('#');
                if (hashMark >= 0) line = line.Substring(0, hashMark);
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("//")) continue;
                try
                {
                    string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                    switch (words[0])
                    {
                        case "param":
                            if (words.Length != 3) throw new FormatException("expected: param NAME VALUE|trigger");
                            if (words[2] == "trigger") triggers.Add(Animator.StringToHash(words[1]));
                            else defaults[Animator.StringToHash(words[1])] = Value(words[2]);
                            break;
                        case "state":
                            if (words.Length < 2) throw new FormatException("expected: state NAME [options]");
                            last = new State { name = words[1], line = i + 1 };
                            foreach (string w in words.Skip(2)) StateOption(last, w);
                            last.shortHash = Animator.StringToHash(last.name);
                            last.fullHash = Animator.StringToHash(LayerName(last.layer) + "." + last.name);
                            if (states.Any(s => s.name == last.name && s.layer == last.layer)) throw new FormatException("state " + last.name + " twice");
                            states.Add(last);
                            break;
                        case "when":
                            if (last == null) throw new FormatException("when before any state");
                            transitions.Add(ParseWhen(line.Substring(4).Trim(), last));
                            break;
                        default:
                            throw new FormatException("unknown statement " + words[0]);
                    }
                }
                catch (Exception e) when (!(e is FormatException && e.Message.StartsWith(source)))
                {
                    throw new FormatException($"{source}:{i + 1}: {e.Message}", e);
                }
            }
            foreach (State s in states)
            {
                if (s.nextName == null) continue;
                s.next = states.FirstOrDefault(x => x.name == s.nextName && x.layer == s.layer)
                    ?? throw new FormatException($"{source}:{s.line}: next={s.nextName}: no such state on layer {s.layer}");
            }
            foreach (Transition t in transitions)
            {
                if (t.fromNames == null) continue;
                t.from = new HashSet<State>();
                foreach (string n in t.fromNames)
                    t.from.Add(states.FirstOrDefault(x => x.name == n && x.layer == t.target.layer)
                        ?? throw new FormatException($"{source}: when ... from {n}: no such state on layer {t.target.layer}"));
            }
            int layers = states.Count == 0 ? 1 : states.Max(s => s.layer) + 1;
            var model = new AnimatorModel(states, transitions, layers);
            foreach (var kv in defaults) model.defaults[kv.Key] = kv.Value;
            model.triggers.UnionWith(triggers);
            return model;
        }

        internal static string LayerName(int layer) => layer == 0 ? "Base Layer" : "Layer " + layer;

        static void StateOption(State s, string w)
        {
            int eq = w.IndexOf('=');
            string key = eq < 0 ? w : w.Substring(0, eq), val = eq < 0 ? null : w.Substring(eq + 1);
            switch (key)
            {
                case "loop": s.loop = true; break;
                case "default": s.isDefault = true; break;
                case "layer": s.layer = int.Parse(val, CultureInfo.InvariantCulture); break;
                case "length": s.length = float.Parse(val, CultureInfo.InvariantCulture); break;
                case "next": s.nextName = val; break;
                case "behaviours":
                case "behaviors":
                    s.behaviours = val.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToArray();
                    break;
                case "speed":
                    if (float.TryParse(val, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) s.speed = f;
                    else s.speedParam = Animator.StringToHash(val);
                    break;
                default: throw new FormatException("unknown state option " + w);
            }
            if (s.layer < 0) throw new FormatException("layer must be 0 or more");
        }

        static Transition ParseWhen(string text, State target)
        {
            var t = new Transition { target = target };
            Match from = Regex.Match(text, @"\s+from\s+(.+)$");
            if (from.Success)
            {
                t.fromNames = from.Groups[1].Value.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                text = text.Substring(0, from.Index);
            }
            foreach (string part in text.Split(new[] { "&&" }, StringSplitOptions.None))
            {
                Match m = condRx.Match(part.Trim());
                if (!m.Success) throw new FormatException("bad condition: " + part.Trim());
                var c = new Condition { param = Animator.StringToHash(m.Groups[2].Value) };
                if (m.Groups[3].Success)
                {
                    if (m.Groups[1].Success) throw new FormatException("! with a comparison: " + part.Trim());
                    c.op = m.Groups[3].Value;
                    c.value = Value(m.Groups[4].Value);
                }
                else c.op = m.Groups[1].Success ? "false" : "true";
                t.conditions.Add(c);
            }
            return t;
        }

        static float Value(string v)
        {
            if (v == "true") return 1;
            if (v == "false") return 0;
            if (float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) return f;
            int dot = v.LastIndexOf('.');
            if (dot > 0)
            {
                Type e = ViewLoader.FindType(v.Substring(0, dot));
                if (e.IsEnum) return Convert.ToSingle(Enum.Parse(e, v.Substring(dot + 1)), CultureInfo.InvariantCulture);
            }
            throw new FormatException("bad value " + v);
        }
    }

    public class Animator : Behaviour
    {
        sealed class Layer
        {
            public AnimatorModel.State state;
            public float time;
            public int serial;
        }

        static readonly List<Animator> animators = new List<Animator>();
        static Animator() { Engine.frameHooks.Add(UpdateAll); }

        // Serialized (a view sets them; Instantiate copies them).
        RuntimeAnimatorController controllerField;
        float speedField = 1f;
        bool applyRootMotionField;

        [NonSerialized] AnimatorModel model;
        [NonSerialized] Layer[] layers;
        [NonSerialized] Dictionary<AnimatorModel.State, StateMachineBehaviour[]> behaviours;
        [NonSerialized] readonly Dictionary<int, float> values = new Dictionary<int, float>();
        [NonSerialized] readonly HashSet<int> setTriggers = new HashSet<int>();
        [NonSerialized] bool busy;
        [NonSerialized] readonly HashSet<int> warned = new HashSet<int>();

        public Animator() { lock (animators) animators.Add(this); }

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => controllerField;
            set { controllerField = value; model = null; layers = null; behaviours = null; }
        }
        public float speed { get => speedField; set => speedField = value; }
        public bool applyRootMotion { get => applyRootMotionField; set => applyRootMotionField = value; }

        static readonly Dictionary<string, int> hashes = new Dictionary<string, int>();
        static readonly Dictionary<int, string> hashNames = new Dictionary<int, string>();

        /// <summary>The CRC-32 of the name, as the engine hashes state and parameter names.</summary>
        public static int StringToHash(string name)
        {
            name = name ?? "";
            lock (hashes)
            {
                if (hashes.TryGetValue(name, out int h)) return h;
                uint crc = 0xFFFFFFFF;
                foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name))
                {
                    crc ^= b;
                    for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
                h = (int)~crc;
                hashes[name] = h;
                hashNames[h] = name;
                return h;
            }
        }

        static string NameOf(int hash)
        {
            lock (hashes) return hashNames.TryGetValue(hash, out string n) ? n : hash.ToString();
        }

        // ---- parameters ----

        public void SetInteger(string name, int value) => Set(StringToHash(name), value);
        public void SetInteger(int id, int value) => Set(id, value);
        public int GetInteger(string name) => (int)Get(StringToHash(name));
        public int GetInteger(int id) => (int)Get(id);
        public void SetFloat(string name, float value) => Set(StringToHash(name), value);
        public void SetFloat(int id, float value) => Set(id, value);
        public float GetFloat(string name) => Get(StringToHash(name));
        public float GetFloat(int id) => Get(id);
        public void SetBool(string name, bool value) => Set(StringToHash(name), value ? 1 : 0);
        public void SetBool(int id, bool value) => Set(id, value ? 1 : 0);
        public bool GetBool(string name) => Get(StringToHash(name)) != 0;
        public bool GetBool(int id) => Get(id) != 0;
        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        public void SetTrigger(int id) { setTriggers.Add(id); Set(id, 1); }
        public void ResetTrigger(string name) => ResetTrigger(StringToHash(name));
        public void ResetTrigger(int id) { values[id] = 0; }

        float Get(int id)
        {
            if (values.TryGetValue(id, out float v)) return v;
            Model();
            return model != null && model.defaults.TryGetValue(id, out v) ? v : 0;
        }

        void Set(int id, float value)
        {
            values[id] = value;
            Wake();
        }

        /// <summary>Outside the animator's own work: starts it if need be and takes the transitions that hold.</summary>
        void Wake()
        {
            if (busy || !Active) return;
            busy = true;
            try { if (Init()) Settle(); }
            finally { busy = false; }
        }

        // ---- states ----

        public void Play(string stateName) => Play(StringToHash(stateName), -1, float.NegativeInfinity);
        public void Play(string stateName, int layer) => Play(StringToHash(stateName), layer, float.NegativeInfinity);
        public void Play(string stateName, int layer, float normalizedTime) => Play(StringToHash(stateName), layer, normalizedTime);
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) =>
            GoTo(stateNameHash, layer, normalizedTime, false);

        public void PlayInFixedTime(string stateName) => PlayInFixedTime(StringToHash(stateName), -1, float.NegativeInfinity);
        public void PlayInFixedTime(string stateName, int layer) => PlayInFixedTime(StringToHash(stateName), layer, float.NegativeInfinity);
        public void PlayInFixedTime(string stateName, int layer, float fixedTime) => PlayInFixedTime(StringToHash(stateName), layer, fixedTime);
        public void PlayInFixedTime(int stateNameHash, int layer = -1, float fixedTime = float.NegativeInfinity) =>
            GoTo(stateNameHash, layer, fixedTime, true);

        public void CrossFade(string stateName, float transitionDuration) => CrossFade(StringToHash(stateName), transitionDuration, -1, float.NegativeInfinity);
        public void CrossFade(string stateName, float transitionDuration, int layer) => CrossFade(StringToHash(stateName), transitionDuration, layer, float.NegativeInfinity);
        public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTimeOffset) =>
            CrossFade(StringToHash(stateName), transitionDuration, layer, normalizedTimeOffset);
        public void CrossFade(int stateHashName, float transitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity) =>
            GoTo(stateHashName, layer, normalizedTimeOffset, false);

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Wake();
            if (layers == null || layerIndex < 0 || layerIndex >= layers.Length || layers[layerIndex].state == null) return default(AnimatorStateInfo);
            return Info(layers[layerIndex]);
        }
        public bool IsInTransition(int layerIndex) => false;

        bool Active => !IsDestroyed && go.live && !go.isAsset && isActiveAndEnabled;

        AnimatorModel Model()
        {
            if (model != null || controllerField == null) return model;
            RuntimeAnimatorController c = controllerField;
            if (c.model == null)
            {
                try { c.model = AnimatorModel.Parse(c.source, c.name + ".controller"); }
                catch (Exception e)
                {
                    Engine.Report(e);
                    c.model = AnimatorModel.Parse("", c.name);
                }
            }
            return model = c.model;
        }

        /// <summary>Makes the layers and enters the default states, once; false without a controller.</summary>
        bool Init()
        {
            if (layers != null) return true;
            if (Model() == null) return false;
            layers = new Layer[model.layerCount];
            for (int i = 0; i < layers.Length; i++) layers[i] = new Layer();
            behaviours = new Dictionary<AnimatorModel.State, StateMachineBehaviour[]>();
            foreach (var kv in model.defaults)
                if (!values.ContainsKey(kv.Key)) values[kv.Key] = kv.Value;
            setTriggers.UnionWith(model.triggers);
            for (int i = 0; i < layers.Length; i++)
            {
                AnimatorModel.State d = model.states.FirstOrDefault(s => s.layer == i && s.isDefault);
                if (d != null) Switch(i, d, 0);
            }
            return true;
        }

        void GoTo(int hash, int layer, float time, bool fixedTime)
        {
            if (!Active) return;
            bool outer = !busy;
            busy = true;
            try
            {
                if (!Init()) return;
                AnimatorModel.State s = model.Find(hash, layer);
                if (s == null)
                {
                    if (warned.Add(hash)) Debug.LogWarning($"Animator on {name}: no state {NameOf(hash)} in {controllerField.name}");
                    return;
                }
                Layer l = layers[s.layer];
                if (float.IsNegativeInfinity(time))
                {
                    if (l.state == s) return;
                    time = 0;
                }
                else if (fixedTime) time = s.length > 0 ? time / s.length : 1;
                Switch(s.layer, s, time);
                if (outer) Settle();
            }
            finally { if (outer) busy = false; }
        }

        AnimatorStateInfo Info(Layer l) => new AnimatorStateInfo(l.state, l.time);

        float StateSpeed(AnimatorModel.State s) => s.speedParam != 0 ? Get(s.speedParam) : s.speed;

        /// <summary>Takes the transitions that hold until none does (at most ten a layer).</summary>
        void Settle()
        {
            if (layers == null) return;
            for (int pass = 0; pass < 10; pass++)
            {
                bool changed = false;
                for (int li = 0; li < layers.Length; li++)
                {
                    AnimatorModel.Transition t = FindTransition(li);
                    if (t == null) continue;
                    foreach (AnimatorModel.Condition c in t.conditions)
                        if (setTriggers.Contains(c.param)) values[c.param] = 0;
                    Switch(li, t.target, 0);
                    if (!Active) return;
                    changed = true;
                }
                if (!changed) return;
            }
        }

        AnimatorModel.Transition FindTransition(int li)
        {
            AnimatorModel.State cur = layers[li].state;
            foreach (AnimatorModel.Transition t in model.byLayer[li])
            {
                if (t.target == cur || t.from != null && (cur == null || !t.from.Contains(cur))) continue;
                bool ok = true;
                foreach (AnimatorModel.Condition c in t.conditions)
                {
                    float v = Get(c.param);
                    switch (c.op)
                    {
                        case "==": ok = v == c.value; break;
                        case "!=": ok = v != c.value; break;
                        case ">": ok = v > c.value; break;
                        case "<": ok = v < c.value; break;
                        case ">=": ok = v >= c.value; break;
                        case "<=": ok = v <= c.value; break;
                        case "true": ok = v != 0; break;
                        default: ok = v == 0; break;
                    }
                    if (!ok) break;
                }
                if (ok) return t;
            }
            return null;
        }

        void Switch(int li, AnimatorModel.State target, float time)
        {
            Layer l = layers[li];
            AnimatorModel.State old = l.state;
            AnimatorStateInfo oldInfo = old != null ? Info(l) : default(AnimatorStateInfo);
            l.state = target;
            l.time = time;
            int serial = ++l.serial;
            if (old != null)
                foreach (StateMachineBehaviour b in Behaviours(old))
                    Call(() => b.OnStateExit(this, oldInfo, li));
            if (l.serial != serial) return;
            foreach (StateMachineBehaviour b in Behaviours(target))
            {
                if (l.serial != serial) return;
                Call(() => b.OnStateEnter(this, Info(l), li));
            }
        }

        StateMachineBehaviour[] Behaviours(AnimatorModel.State s)
        {
            if (behaviours.TryGetValue(s, out StateMachineBehaviour[] list)) return list;
            var made = new List<StateMachineBehaviour>();
            foreach (string n in s.behaviours)
            {
                try { made.Add((StateMachineBehaviour)ScriptableObject.CreateInstance(ViewLoader.FindType(n))); }
                catch (Exception e) { Engine.Report(new InvalidOperationException($"{controllerField.name}.controller: state {s.name}: behaviour {n}: {e.Message}", e)); }
            }
            return behaviours[s] = made.ToArray();
        }

        static void Call(Action a)
        {
            try { a(); }
            catch (Exception e) { Engine.Report(e); }
        }

        void FrameUpdate(float dt)
        {
            busy = true;
            try
            {
                if (!Init()) return;
                Settle();
                for (int li = 0; li < layers.Length && Active; li++)
                {
                    Layer l = layers[li];
                    AnimatorModel.State s = l.state;
                    if (s == null) continue;
                    int serial = l.serial;
                    l.time = s.length > 0 ? l.time + dt * speedField * StateSpeed(s) / s.length : Math.Max(l.time, 1f);
                    foreach (StateMachineBehaviour b in Behaviours(s))
                    {
                        if (l.serial != serial) break;
                        Call(() => b.OnStateUpdate(this, Info(l), li));
                    }
                    if (l.serial == serial && !s.loop && l.time >= 1f && s.next != null && Active) Switch(li, s.next, 0);
                }
                if (Active) Settle();
            }
            finally { busy = false; }
        }

        static void UpdateAll()
        {
            Animator[] list;
            lock (animators)
            {
                animators.RemoveAll(a => a.destroyed || a.go != null && a.go.destroyed);
                list = animators.ToArray();
            }
            float dt = Time.deltaTime;
            foreach (Animator a in list)
                if (a.go != null && a.Active && a.controllerField != null) a.FrameUpdate(dt);
        }
    }

    /// <summary>The legacy Animation component: a named clip plays until stopped (state only).</summary>
    public class Animation : Behaviour
    {
        [NonSerialized] string playing;

        public bool isPlaying => playing != null;
        public bool IsPlaying(string name) => playing == name;
        public bool Play(string animation) { playing = animation; return true; }
        public void Stop() { playing = null; }
        public void Stop(string name) { if (playing == name) playing = null; }
    }
}
