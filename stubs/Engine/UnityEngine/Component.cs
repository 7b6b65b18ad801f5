// Stand-in for UnityEngine's Component, Behaviour and MonoBehaviour (not Unity's code): messages by reflection, coroutines, Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public string tag { get => go.tag; set => go.tag = value; }
        public override string name { get => go != null ? go.name : base.name; set { if (go != null) go.name = value; else base.name = value; } }

        /// <summary>
        /// A tag that is not defined simply compares unequal here, while Unity reports it as an
        /// error.
        /// </summary>
        public bool CompareTag(string tag) => go.tag == tag;
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public bool TryGetComponent<T>(out T component) => go.TryGetComponent(out component);
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
        public T[] GetComponentsInParent<T>() => go.GetComponentsInParent<T>();

        internal virtual void Activate() { }
        internal virtual void Deactivate() { }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            // Destroying a Transform destroys its whole GameObject in this stub, while Unity
            // refuses to destroy a Transform component and logs an error instead.
            if (this is Transform) { go?.DestroyNow(); return; }
            if (go != null && go.activeInHierarchy) Deactivate();
            DestroyComponent();
            go?.components.Remove(this);
        }
        internal virtual void DestroyComponent() { destroyed = true; }
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;
        public bool enabled
        {
            get => enabledField;
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                if (go == null || destroyed || !go.activeInHierarchy) return;
                if (value) Activate(); else Deactivate();
            }
        }
        public bool isActiveAndEnabled => enabledField && go != null && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, onEnabled, started, startQueued;
        [NonSerialized] internal readonly List<Coroutine> coroutines = new List<Coroutine>();


        static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo FindMessage(Type type, string name, int args = 0)
        {
            lock (messageCache)
            {
                if (messageCache.TryGetValue((type, name), out var m)) return m;
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (mi.Name == name && mi.GetParameters().Length <= 1 && !mi.IsGenericMethodDefinition) { m = mi; if (mi.GetParameters().Length == args) break; }
                    if (m != null) break;
                }
                messageCache[(type, name)] = m;
                return m;
            }
        }

        /// <summary>Calls a message method (private ones too); an exception is logged, as Unity does, and the frame goes on.</summary>
        internal bool CallMessage(string name, object arg = null)
        {
            var m = FindMessage(GetType(), name, arg == null ? 0 : 1);
            if (m == null) return false;
            try
            {
                var ps = m.GetParameters();
                object r = m.Invoke(this, ps.Length == 0 ? null : new[] { arg });
                if (r is IEnumerator e && go != null && go.activeInHierarchy) StartCoroutine(e);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex, this); }
            return true;
        }

        internal override void Activate()
        {
            if (!awoken)
            {
                awoken = true;
                CallMessage("Awake");
                if (destroyed || go == null || !go.activeInHierarchy) return;
            }
            if (enabledField && !onEnabled)
            {
                onEnabled = true;
                CallMessage("OnEnable");
                if (!started && !startQueued) { startQueued = true; EngineLoop.QueueStart(this); }
            }
        }

        internal override void Deactivate()
        {
            if (onEnabled)
            {
                onEnabled = false;
                CallMessage("OnDisable");
            }
            if (go != null && !go.activeInHierarchy) StopAllCoroutines();
        }

        internal override void DestroyComponent()
        {
            if (destroyed) return;
            StopAllCoroutines();
            EngineLoop.CancelInvokes(this, null);
            if (awoken) CallMessage("OnDestroy");
            destroyed = true;
        }

        internal void RunStart()
        {
            startQueued = false;
            if (started || destroyed || !enabledField || go == null || !go.activeInHierarchy) return;
            started = true;
            CallMessage("Start");
        }

        // ---- coroutines ----
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (go == null || !go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            coroutines.Add(co);
            EngineLoop.Coroutines.Add(co);
            co.Resume();
            return co;
        }
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = FindMessage(GetType(), methodName, value == null ? 0 : 1);
            var e = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            var co = StartCoroutine(e);
            if (co != null) co.methodName = methodName;
            return co;
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null && routine.owner == this) routine.Stop(); }
        public void StopAllCoroutines()
        {
            foreach (var co in coroutines.ToArray()) co.Stop();
        }


    }
}
