/*
 * Stand-in for the engine's UnityEvent and UnityAction: listeners added at run time, raised by
 * Invoke. A copy made by Instantiate starts with no listeners, as in the engine.
 */
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>
    /// Holds runtime listeners only: AddListener appends to a list, and Invoke calls a copy of that
    /// list in order, handing any exception from a listener to Engine.Report before it moves on to
    /// the next listener.
    /// </summary>
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        public void RemoveAllListeners() => Clear();
        protected abstract void Clear();
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        protected override void Clear() => listeners.Clear();
        public void Invoke()
        {
            foreach (UnityAction a in listeners.ToArray())
            {
                try { a(); } catch (System.Exception e) { Engine.Report(e); }
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
        protected override void Clear() => listeners.Clear();
        public void Invoke(T0 arg)
        {
            foreach (UnityAction<T0> a in listeners.ToArray())
            {
                try { a(arg); } catch (System.Exception e) { Engine.Report(e); }
            }
        }
    }
}
