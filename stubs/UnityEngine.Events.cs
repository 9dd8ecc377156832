// Stand-in for Unity's events (UnityEngine.Events): UnityEvent with up to three arguments and the
// UnityAction delegates. Listeners added in code run in the order they were added; a scene built in
// code has no inspector-assigned listeners, and a copied event starts without listeners, as in Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    /// <summary>Holds the runtime listeners; they are not serialized, so Instantiate does not copy them.</summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        readonly List<Delegate> listeners = new List<Delegate>();

        internal void Add(Delegate call) { if (call != null) listeners.Add(call); }

        /// <summary>The listeners as they are when the call starts; ones added meanwhile wait for the next Invoke.</summary>
        internal Delegate[] Calls() { return listeners.ToArray(); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void Invoke() { foreach (UnityAction c in Calls()) c(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> c in Calls()) c(arg0); }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { Add(call); }
        public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> c in Calls()) c(arg0, arg1); }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) { Add(call); }
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) { foreach (UnityAction<T0, T1, T2> c in Calls()) c(arg0, arg1, arg2); }
    }
}
