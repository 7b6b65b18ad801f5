// Stand-in for UnityEngine's Object (not Unity's code): fake null after Destroy, Instantiate with remapped copies, finds over the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{

    public class Object
    {
        static int nextId;
        readonly int instanceId = ++nextId;
        internal bool destroyed;
        internal bool destroyQueued;
        string objName = "";

        public virtual string name { get => objName; set => objName = value ?? ""; }
        public override string ToString() => objName + " (" + GetType().FullName + ")";

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => other is Object o ? this == o : (other == null && IsNull(this));
        public override int GetHashCode() => instanceId;

        // ---- Instantiate ----
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent, false);
        public static Object Instantiate(Object original) => Cloner.Clone(original, null, false, null, null);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Cloner.Clone(original, parent, instantiateInWorldSpace, null, null);

        // ---- Destroy ----
        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            if (t > 0f) { EngineLoop.DelayedDestroy(obj, Time.time + t); return; }
            if (obj.destroyQueued) return;
            obj.destroyQueued = true;
            EngineLoop.QueueDestroy(obj);
        }
        public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);
        /// <summary>
        /// The allowDestroyingAssets argument is ignored here, so any Object is marked destroyed.
        /// Unity refuses to destroy an asset through DestroyImmediate unless that argument is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (IsNull(obj)) return;
            obj.DestroyNow();
        }
        internal virtual void DestroyNow() { destroyed = true; }

        public static void DontDestroyOnLoad(Object target)
        {
            if (IsNull(target)) return;
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            if (go.transform.parent != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
            go.dontDestroyOnLoad = true;
        }

        // ---- Finds (objects on active GameObjects) ----
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T), false);
        public static Object FindObjectOfType(Type type) => FindObjectOfType(type, false);
        public static Object FindObjectOfType(Type type, bool includeInactive) => Found(type, includeInactive).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Found(typeof(T), false).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type type) => Found(type, false).ToArray();

        static IEnumerable<Object> Found(Type type, bool includeInactive)
        {
            foreach (var go in EngineLoop.Objects.ToArray())
            {
                if (go.destroyed || !(includeInactive || go.activeInHierarchy)) continue;
                if (type.IsInstanceOfType(go)) { yield return go; continue; }
                foreach (var c in go.components.ToArray())
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
            foreach (var so in EngineLoop.Assets.ToArray())
                if (!so.destroyed && type.IsInstanceOfType(so)) yield return so;
        }
    }

    /// <summary>Copies objects as Instantiate does: serialized fields copied, references inside the copy pointed at their copies.</summary>
    internal static class Cloner
    {
        static readonly Assembly engineAssembly = typeof(Object).Assembly;

        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                // Asset (ScriptableObject, Material, Sprite...): plain field copy.
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                map[original] = copy;
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject so) { EngineLoop.Assets.Add(so); so.SendAwake(); }
                return copy;
            }
            var pending = new List<(Component src, Component dst)>();
            GameObject root = CloneTree(srcGo, map, pending);
            foreach (var (src, dst) in pending) CopyFields(src, dst, map);
            root.name = srcGo.name + "(Clone)";
            Transform t = root.transform;
            if (position.HasValue) { t.SetParent(parent, false); t.position = position.Value; t.rotation = rotation ?? Quaternion.identity; }
            else if (parent != null)
            {
                if (worldStays) { var p = srcGo.transform.position; var r = srcGo.transform.rotation; t.SetParent(parent, false); t.position = p; t.rotation = r; }
                else t.SetParent(parent, false);
            }
            root.Activate();
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pending)
        {
            var go = new GameObject(src.name, src.transform is RectTransform, true);
            go.activeSelfField = src.activeSelf;
            go.tag = src.tag; go.layer = src.layer;
            map[src] = go;
            Transform st = src.transform, dt = go.transform;
            map[st] = dt;
            dt.CopyLocal(st);
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(nc);
                map[c] = nc;
                pending.Add((c, nc));
            }
            foreach (Transform child in st.children.ToArray())
            {
                if (child.gameObject.destroyed) continue;
                var cgo = CloneTree(child.gameObject, map, pending);
                cgo.transform.SetParentRaw(dt);
            }
            return go;
        }

        internal static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth = 0)
        {
            for (Type t = src.GetType(); t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                bool engine = t.Assembly == engineAssembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly && !engine || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (!engine && !Serializable(f.FieldType)) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map, engine, depth));
                }
            }
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // Only the rank and the element type are checked, so a jagged array such as int[][]
            // counts as serializable and is copied. Unity does not serialize jagged arrays.
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            // Nested containers such as List<List<int>> or List<int[]> pass this test and are
            // copied here. Unity skips nested containers.
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (t.IsValueType) return t.Assembly == engineAssembly || t.IsDefined(typeof(SerializableAttribute), false);
            if (t.IsInterface || t.IsAbstract || t == typeof(object)) return false;
            return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(IDictionary).IsAssignableFrom(t);
        }

        static object CopyValue(object v, Dictionary<object, object> map, bool engine, int depth)
        {
            // A null field stays null in the copy, including a field of a [Serializable] class
            // type. Unity's serialization gives such a field a new default instance instead.
            if (v == null) return null;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (depth > 10) return null;
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, engine, depth), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var src = (IList)v; var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in src) nl.Add(CopyValue(e, map, engine, depth));
                return nl;
            }
            if (t.IsValueType && t.Assembly == engineAssembly) return v;
            if (engine && v is IDictionary d)
            {
                var nd = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in d) nd[e.Key] = CopyValue(e.Value, map, engine, depth + 1);
                return nd;
            }
            if (engine && !t.IsDefined(typeof(SerializableAttribute), false)) return v;
            if (t.IsDefined(typeof(SerializableAttribute), false) && !typeof(IDictionary).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t))
            {
                object n = JsonUtility.NewSerialized(t);
                CopyFields(v, n, map, depth + 1);
                return n;
            }
            return v;
        }
    }
}
