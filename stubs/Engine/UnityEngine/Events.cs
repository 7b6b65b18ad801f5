// Stand-in for UnityEngine.Events (not Unity's code): UnityEvent/UnityAction whose runtime listeners really run.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);


    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] internal List<Delegate> listeners = new List<Delegate>();
        internal void Add(Delegate d) { if (d != null) (listeners ??= new List<Delegate>()).Add(d); }
        internal void Remove(Delegate d) { if (listeners == null) return; int i = listeners.LastIndexOf(d); if (i >= 0) listeners.RemoveAt(i); }
        /// <summary>Listeners are read at the start of the call, so one added during Invoke waits for the next call.</summary>
        internal Delegate[] Snapshot() => listeners == null ? Array.Empty<Delegate>() : listeners.ToArray();
        public void RemoveAllListeners() => listeners?.Clear();
        /// <summary>Persistent (inspector) listeners: the calls a prefab sets (the Player's placeholders), copied by Instantiate onto the copy's objects; RemoveAllListeners keeps them.</summary>
        [SerializeField] internal List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        public int GetPersistentEventCount() => m_PersistentCalls?.Count ?? 0;
        /// <summary>What the inspector sets: a public method of the target, without arguments (or with the event's argument on a UnityEvent&lt;T0&gt;), called before the runtime listeners.</summary>
        public void AddPersistentListener(Object target, string methodName) => (m_PersistentCalls ??= new List<PersistentCall>()).Add(new PersistentCall { target = target, methodName = methodName });
        internal void InvokePersistent<TAction>(Action<TAction> call) where TAction : Delegate { if (m_PersistentCalls != null) foreach (var c in m_PersistentCalls.ToArray()) if (Delegate.CreateDelegate(typeof(UnityAction), c.target, c.methodName, false, false) is UnityAction a) a(); else call((TAction)Delegate.CreateDelegate(typeof(TAction), c.target, c.methodName)); }
    }

    [Serializable]
    internal class PersistentCall
    {
        public Object target;
        public string methodName;
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public UnityEvent() { }
        public void AddListener(UnityAction call) => Add(call);
        public void Invoke() { InvokePersistent<UnityAction>(a => a()); foreach (UnityAction d in Snapshot()) d(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public UnityEvent() { }
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);
        public void Invoke(T0 arg0) { InvokePersistent<UnityAction<T0>>(a => a(arg0)); foreach (UnityAction<T0> d in Snapshot()) d(arg0); }
    }


}
