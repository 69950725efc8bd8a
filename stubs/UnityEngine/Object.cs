// Stand-in for UnityEngine.Object and Resources (Unity engine, not rebuilt): destroyed objects equal null; Instantiate clones serialized state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal static readonly List<Object> all = new List<Object>();
        internal bool destroyedFlag;
        string objName = "";

        public Object() { all.Add(this); }

        public virtual string name { get => objName; set => objName = value; }
        public HideFlags hideFlags { get; set; }
        /// <summary>
        /// ToString prints the short type name here, as "Player (GameObject)". Unity prints the
        /// full name with its namespace, as "Player (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() => name + " (" + GetType().Name + ")";

        static bool IsNull(Object o) => (object)o == null || o.destroyedFlag;
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        /// <summary>
        /// Equals compares references only in this stub, so a destroyed object is not Equal to
        /// null. In Unity, Equals treats a destroyed object as null, just as == does.
        /// </summary>
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();

        // Found by FindObjectOfType: scene objects that are active (components and GameObjects override this).
        internal virtual bool InScene => true;
        internal virtual void DestroyNow() { destroyedFlag = true; }

        /// <summary>
        /// The object is marked destroyed at once in this stub, so it compares equal to null right
        /// after the call. Unity defers Destroy until after the current frame's update loop, and
        /// until then the object still compares unequal to null. DestroyImmediate is this same call
        /// here.
        /// </summary>
        public static void Destroy(Object obj) { if (!IsNull(obj)) obj.DestroyNow(); }
        public static void DestroyImmediate(Object obj) => Destroy(obj);

        public static T FindObjectOfType<T>() where T : Object { var r = Found<T>(false); return r.Count > 0 ? r[0] : null; }
        public static T[] FindObjectsOfType<T>() where T : Object => Found<T>(false).ToArray();

        internal static List<T> Found<T>(bool any)
        {
            all.RemoveAll(o => o.destroyedFlag);
            var r = new List<T>();
            foreach (var o in all) if (o is T t && (any || o.InScene)) r.Add(t);
            return r;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false, default, default);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false, default, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => (T)Clone(original, null, true, position, rotation);

        static Object Clone(Object original, Transform parent, bool place, Vector3 pos, Quaternion rot)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                map[original] = copy;
                CopyFields(original, copy, map, 0);
                copy.name = original.name + "(Clone)";
                (copy as ScriptableObject)?.Created();
                return copy;
            }
            var pairs = new List<(Component, Component)>();
            var root = CloneTree(srcGo, map, pairs);
            foreach (var (a, b) in pairs) CopyFields(a, b, map, 0);
            root.name = srcGo.name + "(Clone)";
            var t = root.transform;
            if (parent != null) t.SetParent(parent, false);
            else { t.localPosition = srcGo.transform.position; t.localRotation = srcGo.transform.rotation; t.localScale = srcGo.transform.lossyScale; }
            if (place) { t.position = pos; t.rotation = rot; }
            root.SetPrefab(false);
            root.Refresh();
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var st = src.transform;
            var go = new GameObject(src.name, st.GetType(), true) { tag = src.tag, layer = src.layer };
            go.selfActive = src.activeSelf;
            var t = go.transform;
            t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
            map[src] = go; map[st] = t; pairs.Add((st, t));
            foreach (var c in src.components)
            {
                if (c is Transform) continue;
                var cc = go.AddComponent(c.GetType());
                if (c is Behaviour b) ((Behaviour)cc).enabledFlag = b.enabled;
                map[c] = cc; pairs.Add((c, cc));
            }
            foreach (var child in st.children) CloneTree(child.go, map, pairs).transform.SetParent(t, false);
            return go;
        }

        // Core classes whose own fields are engine bookkeeping (hierarchy, lifecycle), copied explicitly above.
        static readonly HashSet<Type> core = new HashSet<Type> { typeof(Object), typeof(GameObject), typeof(Component),
            typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject), typeof(Transform) };
        static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

        // Unity-serialized fields: public or [SerializeField], not static/readonly/[NonSerialized], of a serializable type.
        // Built-in engine components (this assembly) keep all their state, dictionaries too.
        static List<FieldInfo> SerializedFields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var list)) return list;
            list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                if (core.Contains(t)) continue;
                bool builtIn = t.Assembly == typeof(Object).Assembly && typeof(Object).IsAssignableFrom(t);
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false) && Serializable(f.FieldType, builtIn)
                        && (builtIn || !f.IsInitOnly && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null))) list.Add(f);
            }
            return fieldCache[type] = list;
        }

        static bool Serializable(Type t, bool builtIn)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType(), builtIn);
            var g = t.IsGenericType ? t.GetGenericTypeDefinition() : null;
            if (g == typeof(List<>) || builtIn && g == typeof(Dictionary<,>)) return Serializable(t.GetGenericArguments()[^1], builtIn);
            if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t)
                && !(t.Namespace ?? "").StartsWith("System");
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            foreach (var f in SerializedFields(src.GetType())) f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (v is Object o) return map.TryGetValue(o, out var c) ? c : o;
            if (depth > 8) return null;
            if (v is Array a)
            {
                var r = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return r;
            }
            if (v is IDictionary d)
            {
                var r = (IDictionary)Activator.CreateInstance(v.GetType());
                foreach (DictionaryEntry e in d) r[e.Key] = CopyValue(e.Value, map, depth + 1);
                return r;
            }
            if (v is IList l)
            {
                var r = (IList)Activator.CreateInstance(v.GetType());
                foreach (var e in l) r.Add(CopyValue(e, map, depth + 1));
                return r;
            }
            var type = v.GetType();
            var copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }
    }

    public static class Resources
    {
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Object.Found<T>(true).ToArray();
    }
}
