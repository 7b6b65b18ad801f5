// Stand-in for UnityEngine's JsonUtility and Resources (not Unity's code): JSON of public and [SerializeField] fields by reflection; blank assets by path.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>Unity's rules: public or [SerializeField] instance fields of serializable types; enums as numbers; Object references as instanceID.</summary>
    public static class JsonUtility
    {
        /// <summary>Creates an object as Unity's serializer does: with its parameterless constructor, or, for a class without one, without running any.</summary>
        internal static object NewSerialized(Type t) =>
            t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);

        static readonly Assembly engineAssembly = typeof(Object).Assembly;


        /// <summary>
        /// Unity also offers FromJson, FromJson&lt;T&gt; and a one-argument ToJson, but this stub
        /// has only FromJsonOverwrite and the two-argument ToJson.
        /// </summary>
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json)) return;
            if (objectToOverwrite == null) throw new ArgumentNullException(nameof(objectToOverwrite));
            using var doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
            ReadInto(doc.RootElement, objectToOverwrite, 0);
        }

        /// <summary>The object's serialized fields as JSON: enums as numbers, Object references as instanceID, a null string, list or class written empty.</summary>
        public static string ToJson(object obj, bool prettyPrint)
        {
            using var ms = new MemoryStream();
            using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = prettyPrint })) WriteFields(w, obj, 0);
            return Encoding.UTF8.GetString(ms.ToArray());
        }

        static void WriteValue(Utf8JsonWriter w, object v, Type t, int depth)
        {
            if (t == typeof(string)) w.WriteStringValue((string)v ?? "");
            else if (t == typeof(bool)) w.WriteBooleanValue((bool)v);
            else if (t == typeof(float)) w.WriteNumberValue((float)v);
            else if (t == typeof(double)) w.WriteNumberValue((double)v);
            else if (t.IsEnum || t.IsPrimitive) w.WriteNumberValue(Convert.ToInt64(v));
            else if (typeof(Object).IsAssignableFrom(t)) { w.WriteStartObject(); w.WriteNumber("instanceID", (Object)v ? System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(v) : 0); w.WriteEndObject(); }
            else if (t.IsArray || IsList(t))
            {
                var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                w.WriteStartArray();
                foreach (var e in (IEnumerable)v ?? Array.Empty<object>()) WriteValue(w, e, et, depth);
                w.WriteEndArray();
            }
            else WriteFields(w, v ?? NewSerialized(t), depth);
        }

        static void WriteFields(Utf8JsonWriter w, object o, int depth)
        {
            w.WriteStartObject();
            if (depth <= 10) foreach (var f in Fields(o.GetType())) { w.WritePropertyName(f.Name); WriteValue(w, f.GetValue(o), f.FieldType, depth + 1); }
            w.WriteEndObject();
        }

        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            var chain = new List<Type>();
            for (var t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(ValueType); t = t.BaseType) chain.Insert(0, t);
            foreach (var t in chain)
            {
                bool engine = t.Assembly == engineAssembly;
                if (engine && (t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject))) continue;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (f.IsInitOnly && !engine) continue;
                    if (!Serializable(f.FieldType)) continue;
                    yield return f;
                }
            }
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && !IsList(t.GetElementType()) && Serializable(t.GetElementType());
            if (IsList(t)) { var e = t.GetGenericArguments()[0]; return !e.IsArray && !IsList(e) && Serializable(e); }
            if (t.IsInterface || t.IsAbstract || t == typeof(object) || typeof(IDictionary).IsAssignableFrom(t)) return false;
            if (t.IsGenericType && !t.IsValueType && t.GetGenericTypeDefinition() != typeof(Events.UnityEvent<>)) return t.IsDefined(typeof(SerializableAttribute), false);
            return t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly == engineAssembly && t.IsValueType;
        }
        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);



        static void ReadInto(JsonElement e, object target, int depth)
        {
            if (e.ValueKind != JsonValueKind.Object) return;
            foreach (var f in Fields(target.GetType()))
            {
                if (!e.TryGetProperty(f.Name, out var p)) continue;
                if (typeof(Object).IsAssignableFrom(f.FieldType)) continue; // references are not restored outside the editor
                f.SetValue(target, ReadValue(p, f.FieldType, f.GetValue(target), depth + 1));
            }
        }

        static object ReadValue(JsonElement p, Type t, object existing, int depth)
        {
            if (t == typeof(string)) return p.ValueKind == JsonValueKind.String ? p.GetString() : p.ValueKind == JsonValueKind.Null ? null : p.GetRawText();
            if (t == typeof(bool)) return p.ValueKind == JsonValueKind.True || p.ValueKind == JsonValueKind.Number && p.GetDouble() != 0;
            if (t.IsEnum)
            {
                if (p.ValueKind == JsonValueKind.String) return Enum.Parse(t, p.GetString());
                return Enum.ToObject(t, p.GetInt64());
            }
            if (t == typeof(float)) return p.ValueKind == JsonValueKind.String ? float.Parse(p.GetString(), CultureInfo.InvariantCulture) : (float)p.GetDouble();
            if (t == typeof(double)) return p.GetDouble();
            if (t.IsPrimitive) return p.ValueKind == JsonValueKind.Number && p.TryGetInt64(out var l) ? Convert.ChangeType(l, t) : Convert.ChangeType(p.GetDouble(), t);
            if (typeof(Object).IsAssignableFrom(t)) return existing;
            if (t.IsArray || IsList(t))
            {
                if (p.ValueKind != JsonValueKind.Array) return existing;
                var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var items = p.EnumerateArray().Select(x => ReadValue(x, et, et.IsValueType ? Activator.CreateInstance(et) : null, depth)).ToList();
                if (t.IsArray) { var a = Array.CreateInstance(et, items.Count); for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i); return a; }
                var list = (IList)Activator.CreateInstance(t);
                foreach (var i in items) list.Add(i);
                return list;
            }
            if (p.ValueKind != JsonValueKind.Object || depth > 10) return existing;
            object o = existing ?? NewSerialized(t);
            ReadInto(p, o, depth);
            return o;
        }
    }

    /// <summary>There are no asset files: Load gives a blank asset of the asked type, the same one for the same path.</summary>
    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (loaded.TryGetValue((path, systemTypeInstance), out var o) && o) return o;
            var t = systemTypeInstance == typeof(Object) ? typeof(GameObject) : systemTypeInstance;
            // Unity's Resources.Load returns null when no asset exists at the path, while this
            // stub builds a new blank object for any path and caches it. When Object is asked for,
            // that object is a GameObject.
            o = typeof(ScriptableObject).IsAssignableFrom(t) ? ScriptableObject.CreateInstance(t) : (Object)Activator.CreateInstance(t, true);
            o.name = Path.GetFileName(path);
            // The blank GameObject is set inactive so Update and finds skip it, though it still
            // sits in the engine's object list, unlike a loaded Unity prefab, which is not part of
            // any scene.
            if (o is GameObject go) go.SetActive(false);
            loaded[(path, systemTypeInstance)] = o;
            return o;
        }
    }
}
