// Stand-in for UnityEngine's GameObject (not Unity's code): components, activation with Awake/OnEnable/OnDisable, finds by name and tag.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        internal bool dontDestroyOnLoad;
        internal string sceneName;
        Transform trans;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false, false) { Activate(); }
        internal GameObject(string name, bool rect, bool raw)
        {
            this.name = name;
            sceneName = SceneManagement.SceneManager.activeSceneName;
            trans = rect ? new RectTransform() : new Transform();
            Attach(trans);
            EngineLoop.Objects.Add(this);
        }

        public Transform transform => trans;
        public GameObject gameObject => this;
        /// <summary>
        /// The setter accepts any string in this stub, while Unity throws when the tag is not
        /// defined in the tag manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => activeSelfField;
        /// <summary>
        /// A destroyed object reads as inactive here, while Unity throws MissingReferenceException
        /// when a destroyed GameObject is used.
        /// </summary>
        public bool activeInHierarchy => !destroyed && activeSelfField && (trans.parent == null || trans.parent.gameObject.activeInHierarchy);


        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
        }

        internal void ReplaceTransform(RectTransform rt)
        {
            var old = trans;
            rt.go = this;
            rt.CopyLocal(old);
            components[components.IndexOf(old)] = rt;
            trans = rt;
            var p = old.parent;
            if (p != null) { int i = p.children.IndexOf(old); p.children[i] = rt; rt.parentField = p; }
            foreach (var ch in old.children) { ch.parentField = rt; rt.children.Add(ch); }
            old.children.Clear();
            old.destroyed = true;
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = AddComponentRaw(type);
            if (activeInHierarchy) c.Activate();
            return c;
        }
        internal Component AddComponentRaw(Type type)
        {
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && GetComponent(req) == null && !(req == typeof(Transform))) AddComponent(req);
            if (type == typeof(RectTransform))
            {
                if (trans is RectTransform) return trans;
                ReplaceTransform(new RectTransform());
                return trans;
            }
            if (type == typeof(Transform)) return trans;
            // [DisallowMultipleComponent] is not checked in this stub, so a second component of
            // such a type is added, where Unity refuses it and logs an error.
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return null;
            var c = GetComponent(type);
            if (c != null) return c;
            foreach (var ch in trans.children.ToArray())
            {
                var r = ch.gameObject.GetComponentInChildren(type, includeInactive);
                if (r != null) return r;
            }
            return null;
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            CollectChildren<T>(typeof(T), includeInactive, list.Add);
            return list.ToArray();
        }
        void CollectChildren<T>(Type type, bool includeInactive, Action<T> add)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (var c in components.ToArray()) if (!c.destroyed && type.IsInstanceOfType(c)) add((T)(object)c);
            foreach (var ch in trans.children.ToArray()) ch.gameObject.CollectChildren(type, includeInactive, add);
        }

        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive) => (T)(object)GetComponentInParent(typeof(T), includeInactive);
        public Component GetComponentInParent(Type type, bool includeInactive = false)
        {
            for (var t = trans; t != null; t = t.parent)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
                var c = t.gameObject.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }
        public T[] GetComponentsInParent<T>() => GetComponentsInParent<T>(false);
        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            var list = new List<T>();
            for (var t = trans; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy) list.AddRange(t.gameObject.GetComponents<T>());
            return list.ToArray();
        }

        // ---- activation ----
        public void SetActive(bool value)
        {
            // SetActive on a destroyed object returns silently in this stub, while Unity throws
            // MissingReferenceException.
            if (destroyed || value == activeSelfField) return;
            bool wasActive = activeInHierarchy;
            activeSelfField = value;
            bool nowActive = activeInHierarchy;
            if (!wasActive && nowActive) Activate();
            else if (wasActive && !nowActive) Deactivate();
        }

        /// <summary>Runs Awake/OnEnable on this object and its children if they are active in the hierarchy.</summary>
        internal void Activate()
        {
            if (!activeInHierarchy) return;
            foreach (var c in components.ToArray()) if (!c.destroyed && activeInHierarchy) c.Activate();
            foreach (var ch in trans.children.ToArray()) if (ch.gameObject.activeSelf) ch.gameObject.Activate();
        }

        /// <summary>Scene load (used by the Player): the objects become active together, then each gets Awake/OnEnable in turn, so a find in an Awake sees them all.</summary>
        public static void ActivateTogether(IList<GameObject> objects)
        {
            foreach (var g in objects) g.activeSelfField = true;
            foreach (var g in objects) g.Activate();
        }

        internal void Deactivate()
        {
            foreach (var c in components.ToArray()) if (!c.destroyed) c.Deactivate();
            foreach (var ch in trans.children.ToArray()) if (ch.gameObject.activeSelf) ch.gameObject.Deactivate();
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            if (activeInHierarchy) Deactivate();
            DestroyTree();
            trans.SetParentRaw(null);
        }
        void DestroyTree()
        {
            foreach (var ch in trans.children.ToArray()) ch.gameObject.DestroyTree();
            foreach (var c in components.ToArray()) c.DestroyComponent();
            destroyed = true;
            EngineLoop.Objects.Remove(this);
        }

        // ---- finds ----
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            if (name.Contains('/'))
            {
                var parts = name.TrimStart('/').Split('/');
                foreach (var go in EngineLoop.Objects.ToArray())
                {
                    if (go.destroyed || !go.activeInHierarchy || go.transform.parent != null || go.name != parts[0]) continue;
                    var t = go.transform.Find(string.Join("/", parts.Skip(1)));
                    if (parts.Length == 1) return go;
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return EngineLoop.Objects.FirstOrDefault(g => !g.destroyed && g.activeInHierarchy && g.name == name);
        }
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => EngineLoop.Objects.FirstOrDefault(g => !g.destroyed && g.activeInHierarchy && g.tag == tag);

    }
}
