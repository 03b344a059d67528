/*
 * Stand-in for the DOTween tweening library (DG.Tweening): the shortcuts DOMove, DOLocalMove and
 * DOLocalPath on a Transform, and the settings chained on the tweens they return (SetEase,
 * SetLoops, SetDelay, SetOptions, SetLookAt, OnStart, OnComplete, Kill). Tweens start on the frame
 * after they are made and advance each frame by Time.deltaTime, driven from Engine.frameHooks: first
 * the delay, then the duration, eased, for each loop. The start value is read when the tween starts.
 * A path runs at even speed through its waypoints (a CatmullRom path through a smooth curve). A tween
 * whose target is destroyed stops silently.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only these eases exist in this stub. DOTween also has others, such as the back, elastic,
    /// bounce, expo and circ curves.
    /// </summary>
    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad,
        InCubic, OutCubic, InOutCubic, InQuart, OutQuart, InOutQuart
    }

    public enum LoopType { Restart, Yoyo, Incremental }

    public enum PathType { Linear, CatmullRom }

    /// <summary>The running tweens and the frame hook that advances them.</summary>
    public static class DOTween
    {
        static readonly List<Tween> active = new List<Tween>();
        static bool hooked;

        internal static void Add(Tween t)
        {
            if (!hooked)
            {
                hooked = true;
                Engine.frameHooks.Add(Update);
            }
            active.Add(t);
        }

        /// <summary>Kills every tween (without completing them); returns how many there were.</summary>
        public static int KillAll()
        {
            int n = active.Count;
            foreach (Tween t in active.ToArray()) t.Kill();
            return n;
        }

        static void Update()
        {
            foreach (Tween t in active.ToArray())
            {
                if (t.killed) continue;
                try { t.Advance(Time.deltaTime); }
                catch (Exception e) { t.killed = true; Engine.Report(e); }
            }
            active.RemoveAll(t => t.killed);
        }
    }

    public abstract class Tween
    {
        internal Transform target;
        internal float duration, delay, elapsed;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onStart, onComplete;
        internal bool started, killed;
        readonly int madeOnFrame;

        internal Tween(Transform target, float duration)
        {
            this.target = target;
            this.duration = Math.Max(0f, duration);
            madeOnFrame = Engine.frameCount;
            DOTween.Add(this);
        }

        /// <summary>Reads the start value (at the start, after the delay).</summary>
        protected abstract void Begin();
        /// <summary>Sets the target at eased progress p (0..1) of loop number loop.</summary>
        protected abstract void Apply(float p, int loop);

        public void Kill(bool complete = false)
        {
            if (killed) return;
            if (complete && loops >= 0 && !UnityEngine.Object.IsNull(target))
            {
                if (!started) Start();
                Apply(loopType == LoopType.Yoyo && loops % 2 == 0 ? 0f : 1f, Math.Max(0, loops - 1));
                killed = true;
                onComplete?.Invoke();
            }
            killed = true;
        }

        void Start()
        {
            started = true;
            Begin();
            onStart?.Invoke();
        }

        internal void Advance(float dt)
        {
            if (UnityEngine.Object.IsNull(target)) { killed = true; return; }
            if (Engine.frameCount <= madeOnFrame) return;
            elapsed += dt;
            if (elapsed < delay) return;
            if (!started)
            {
                Start();
                if (killed || UnityEngine.Object.IsNull(target)) { killed = true; return; }
            }
            float t = elapsed - delay;
            bool finished = loops >= 0 && t >= duration * loops;
            int loop;
            float p;
            if (finished)
            {
                loop = Math.Max(0, loops - 1);
                p = 1f;
            }
            else if (duration <= 0f)
            {
                loop = 0;
                p = 1f;
            }
            else
            {
                loop = (int)(t / duration);
                p = (t - loop * duration) / duration;
            }
            if (loopType == LoopType.Yoyo && loop % 2 == 1) p = 1f - p;
            Apply(Eased(p), loop);
            if (finished)
            {
                killed = true;
                onComplete?.Invoke();
            }
        }

        float Eased(float p)
        {
            switch (ease)
            {
                case Ease.Linear: return p;
                case Ease.InSine: return 1f - (float)Math.Cos(p * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(p * Math.PI / 2);
                case Ease.InOutSine: return -((float)Math.Cos(Math.PI * p) - 1f) / 2f;
                case Ease.InQuad: return p * p;
                case Ease.InOutQuad: return p < 0.5f ? 2f * p * p : 1f - (float)Math.Pow(-2f * p + 2f, 2) / 2f;
                case Ease.InCubic: return p * p * p;
                case Ease.OutCubic: return 1f - (float)Math.Pow(1f - p, 3);
                case Ease.InOutCubic: return p < 0.5f ? 4f * p * p * p : 1f - (float)Math.Pow(-2f * p + 2f, 3) / 2f;
                case Ease.InQuart: return p * p * p * p;
                case Ease.OutQuart: return 1f - (float)Math.Pow(1f - p, 4);
                case Ease.InOutQuart: return p < 0.5f ? 8f * p * p * p * p : 1f - (float)Math.Pow(-2f * p + 2f, 4) / 2f;
                default: return 1f - (1f - p) * (1f - p); // OutQuad, the default ease
            }
        }
    }

    public abstract class Tweener : Tween
    {
        internal Tweener(Transform target, float duration) : base(target, duration) { }
    }

    /// <summary>A move of position (world) or localPosition to an end value.</summary>
    public sealed class MoveTweener : Tweener
    {
        readonly Vector3 end;
        readonly bool local;
        Vector3 start;

        internal MoveTweener(Transform target, Vector3 end, float duration, bool local) : base(target, duration)
        {
            this.end = end;
            this.local = local;
        }

        protected override void Begin() => start = local ? target.localPosition : target.position;

        protected override void Apply(float p, int loop)
        {
            Vector3 offset = loopType == LoopType.Incremental ? (end - start) * loop : Vector3.zero;
            Vector3 v = start + (end - start) * p + offset;
            if (local) target.localPosition = v; else target.position = v;
        }
    }

    /// <summary>A move of localPosition along waypoints, from where the target is when it starts.</summary>
    public sealed class PathTweener : Tweener
    {
        readonly Vector3[] waypoints;
        readonly PathType pathType;
        internal bool closePath;
        internal float lookAhead = -1f;
        readonly List<Vector3> points = new List<Vector3>();
        readonly List<float> lengths = new List<float>();   // distance along the path at each point
        float total;

        internal PathTweener(Transform target, Vector3[] waypoints, float duration, PathType pathType) : base(target, duration)
        {
            this.waypoints = waypoints ?? new Vector3[0];
            this.pathType = pathType;
        }

        protected override void Begin()
        {
            var control = new List<Vector3> { target.localPosition };
            control.AddRange(waypoints);
            if (closePath) control.Add(control[0]);
            points.Clear();
            if (pathType == PathType.CatmullRom && control.Count > 2)
            {
                const int steps = 10;
                for (int i = 0; i < control.Count - 1; i++)
                {
                    Vector3 p0 = control[Math.Max(0, i - 1)], p1 = control[i], p2 = control[i + 1], p3 = control[Math.Min(control.Count - 1, i + 2)];
                    for (int s = 0; s < steps; s++) points.Add(CatmullRom(p0, p1, p2, p3, s / (float)steps));
                }
                points.Add(control[control.Count - 1]);
            }
            else points.AddRange(control);
            lengths.Clear();
            total = 0f;
            for (int i = 0; i < points.Count; i++)
            {
                if (i > 0) total += Vector3.Distance(points[i - 1], points[i]);
                lengths.Add(total);
            }
        }

        static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
        {
            float t2 = t * t, t3 = t2 * t;
            return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
        }

        Vector3 At(float p)
        {
            if (points.Count == 0) return target.localPosition;
            if (total <= 0f || p <= 0f) return p >= 1f ? points[points.Count - 1] : points[0];
            if (p >= 1f) return points[points.Count - 1];
            float d = p * total;
            for (int i = 1; i < points.Count; i++)
            {
                if (lengths[i] < d) continue;
                float seg = lengths[i] - lengths[i - 1];
                return seg <= 0f ? points[i] : Vector3.Lerp(points[i - 1], points[i], (d - lengths[i - 1]) / seg);
            }
            return points[points.Count - 1];
        }

        protected override void Apply(float p, int loop)
        {
            Vector3 pos = At(p);
            target.localPosition = pos;
            if (lookAhead < 0f || total <= 0f) return;
            bool backward = loopType == LoopType.Yoyo && loop % 2 == 1;
            float ahead = backward ? p - Math.Max(lookAhead, 0.0001f) : p + Math.Max(lookAhead, 0.0001f);
            Vector3 dir = At(Math.Min(1f, Math.Max(0f, ahead))) - pos;
            if (dir.sqrMagnitude < 1e-10f)   // at an end: keep the heading of the last stretch
                dir = backward ? At(0f) - At(Math.Min(1f, lookAhead)) : At(1f) - At(Math.Max(0f, 1f - Math.Max(lookAhead, 0.0001f)));
            if (dir.sqrMagnitude > 1e-10f) target.localRotation = Quaternion.LookRotation(dir, Vector3.up);
        }
    }

    /// <summary>The shortcuts on Transform.</summary>
    public static class ShortcutExtensions
    {
        /// <summary>
        /// The snapping argument is ignored here. In DOTween, snapping set to true rounds the
        /// tweened values to whole numbers.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            new MoveTweener(target, endValue, duration, false);

        /// <summary>
        /// snapping is ignored here as well, so local moves are never rounded to whole numbers as
        /// DOTween would do.
        /// </summary>
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            new MoveTweener(target, endValue, duration, true);

        /// <summary>
        /// Only the path type can be chosen here. DOTween's DOLocalPath also takes a path mode, a
        /// resolution and a gizmo colour. This stub always splits a CatmullRom path into 10 steps
        /// per segment.
        /// </summary>
        public static PathTweener DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear) =>
            new PathTweener(target, path, duration, pathType);
    }

    /// <summary>The settings chained on a tween; each returns the tween.</summary>
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease == Ease.Unset ? Ease.OutQuad : ease; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops == 0 ? 1 : loops < 0 ? -1 : loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loopType = loopType; return t.SetLoops(loops); }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = Math.Max(0f, delay); return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

        /// <summary>Whether the path closes back on its start.</summary>
        public static PathTweener SetOptions(this PathTweener t, bool closePath) { t.closePath = closePath; return t; }
        /// <summary>Turns the target toward the point lookAhead (a fraction of the path) ahead of it.</summary>
        public static PathTweener SetLookAt(this PathTweener t, float lookAhead) { t.lookAhead = Math.Max(0f, Math.Min(1f, lookAhead)); return t; }
    }
}
