// Stand-in for UnityEngine's JsonUtility (Unity engine, not rebuilt): Unity-serialized fields handed on to System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    // Writes what Unity serializes: public non-static non-readonly fields without [NonSerialized], and
    // [SerializeField] private ones, of primitive, string, enum, array, List<T> or [Serializable] types.
    // References to Unity objects are left out.
    public static class JsonUtility
    {
        public static string ToJson(object obj) => ToJson(obj, false);

        /// <summary>
        /// A bare number, string or array is written as itself, where Unity's ToJson takes only an
        /// object at the top level.
        /// </summary>
        public static string ToJson(object obj, bool prettyPrint) =>
            obj == null ? "" : ToNode(obj, obj.GetType()).ToJsonString(new JsonSerializerOptions { WriteIndented = prettyPrint });

        public static void FromJsonOverwrite(string json, object objectToOverwrite) =>
            Read(JsonNode.Parse(json), objectToOverwrite.GetType(), objectToOverwrite);

        static Type Element(Type t) =>
            t.IsArray ? t.GetElementType()
            : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

        static bool Supported(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return false;
            var e = Element(t);
            if (e != null) return Element(e) == null && Supported(e);
            return !t.IsAbstract && !t.IsGenericTypeDefinition && t.IsDefined(typeof(SerializableAttribute), false);
        }

        static IEnumerable<FieldInfo> Fields(Type t)
        {
            // base classes first; the engine's own object classes hold nothing serialized
            var chain = new List<Type>();
            for (var x = t; x != null && x != typeof(object) && x != typeof(ValueType)
                 && !(typeof(Object).IsAssignableFrom(x) && x.Assembly == typeof(Object).Assembly); x = x.BaseType)
                chain.Insert(0, x);
            foreach (var x in chain)
                foreach (var f in x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
                        && Supported(f.FieldType))
                        yield return f;
        }

        static JsonNode ToNode(object v, Type t)
        {
            // Null comes out as JSON null, where Unity writes an empty string for a null string
            // and default values for a null serializable class.
            if (v == null) return null;
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return JsonSerializer.SerializeToNode(v, t);
            var e = Element(t);
            if (e != null)
            {
                var a = new JsonArray();
                foreach (var x in (IEnumerable)v) a.Add(ToNode(x, e));
                return a;
            }
            var o = new JsonObject();
            foreach (var f in Fields(t)) o[f.Name] = ToNode(f.GetValue(v), f.FieldType);
            return o;
        }

        // Fills target (or a new instance) from n; fields missing from the JSON keep their values.
        static object Read(JsonNode n, Type t, object target)
        {
            if (n == null) return t.IsValueType ? target ?? Activator.CreateInstance(t) : null;
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return n.Deserialize(t);
            var e = Element(t);
            if (e != null)
            {
                var items = (JsonArray)n;
                var list = t.IsArray ? (IList)Array.CreateInstance(e, items.Count) : (IList)Activator.CreateInstance(t);
                for (int i = 0; i < items.Count; i++)
                {
                    var item = Read(items[i], e, null);
                    if (t.IsArray) list[i] = item; else list.Add(item);
                }
                return list;
            }
            var obj = target ?? Activator.CreateInstance(t, true);
            if (n is JsonObject jo)
                foreach (var f in Fields(t))
                    if (jo.TryGetPropertyValue(f.Name, out var c))
                        f.SetValue(obj, Read(c, f.FieldType, f.GetValue(obj)));
            return obj;
        }
    }
}
