// Stand-in for UnityEngine.GameObject (Unity engine, not rebuilt): components, active flags, tag, layer, lifecycle messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool prefab, dying, wasAlive, selfActive = true;

        public Transform transform { get; private set; }
        /// <summary>
        /// Any string is accepted, where Unity throws for a tag not defined in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any number is kept, where Unity logs an error for a layer outside 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public GameObject gameObject => this;

        // Hooks for the UniRx stand-in (same assembly).
        internal event Action disabled;
        internal event Action destroyed;
        internal event Action<Collision2D> collisionEnter2D, collisionStay2D, collisionExit2D;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, typeof(Transform), false) { }
        public GameObject(string name, params Type[] components)
            : this(name, Array.Find(components, t => typeof(Transform).IsAssignableFrom(t)) ?? typeof(Transform), false)
        {
            foreach (var t in components) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }
        internal GameObject(string name, Type transformType, bool prefab)
        {
            this.name = name;
            this.prefab = prefab;
            transform = (Transform)NewComponent(transformType);
            wasAlive = alive;
        }

        public bool activeSelf => selfActive;
        public bool activeInHierarchy => selfActive && (transform.parentT == null || transform.parentT.go.activeInHierarchy);
        // Live in the scene: gets messages, found by FindObjectOfType.
        internal bool alive => !prefab && !dying && selfActive && (transform.parentT == null || transform.parentT.go.alive);
        internal override bool InScene => alive;

        public void SetActive(bool value)
        {
            if (selfActive == value) return;
            selfActive = value;
            Refresh();
        }

        public bool CompareTag(string t) => tag == t;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (transform.GetType() == type) return transform;
                var old = transform;
                var nt = (Transform)NewComponent(type);
                components.Remove(nt);
                components[0] = transform = nt;
                nt.TakeOver(old);
                old.destroyedFlag = true;
                return nt;
            }
            var c = NewComponent(type);
            (c as MonoBehaviour)?.GoLive();
            return c;
        }

        Component NewComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour m) EngineLoop.behaviours.Add(m);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t && !c.destroyedFlag) return t;
            return default;
        }
        public T[] GetComponents<T>()
        {
            var r = new List<T>();
            foreach (var c in components) if (c is T t && !c.destroyedFlag) r.Add(t);
            return r.ToArray();
        }
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var a = GetComponentsInChildren<T>(includeInactive);
            return a.Length > 0 ? a[0] : default;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var r = new List<T>();
            Collect(r, includeInactive);
            return r.ToArray();
        }
        void Collect<T>(List<T> r, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            r.AddRange(GetComponents<T>());
            foreach (var ch in transform.children) ch.go.Collect(r, includeInactive);
        }
        /// <summary>
        /// Inactive objects are searched as well, unlike Unity, whose GetComponentInParent skips
        /// inactive GameObjects by default.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parentT)
            {
                var c = t.go.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        // Sends Awake/OnEnable or OnDisable down the tree where the live state changed.
        internal void Refresh()
        {
            bool now = alive;
            if (now == wasAlive) return;
            wasAlive = now;
            foreach (var c in components.ToArray())
            {
                if (!(c is MonoBehaviour m)) continue;
                if (now) m.GoLive();
                else { m.GoDead(); m.StopAllCoroutines(); }
            }
            if (!now) disabled?.Invoke();
            foreach (var ch in transform.children.ToArray()) ch.go.Refresh();
        }

        internal void SetPrefab(bool value)
        {
            prefab = value;
            foreach (var ch in transform.children) ch.go.SetPrefab(value);
        }

        internal override void DestroyNow()
        {
            if (dying) return;
            dying = true;
            Refresh();
            Kill();
            transform.parentT?.children.Remove(transform);
            transform.parentT = null;
        }

        void Kill()
        {
            dying = true;
            foreach (var c in components.ToArray()) (c as MonoBehaviour)?.Kill();
            foreach (var ch in transform.children.ToArray()) ch.go.Kill();
            destroyed?.Invoke();
            foreach (var c in components) c.destroyedFlag = true;
            destroyedFlag = true;
        }

        internal void RaiseCollision(int kind, Collision2D c)
            => (kind == 0 ? collisionEnter2D : kind == 1 ? collisionStay2D : collisionExit2D)?.Invoke(c);
    }
}
