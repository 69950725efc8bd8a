// Stand-in for Unity's player loop (Unity engine, not rebuilt): runs frames, sends script messages, resets the world, feeds keys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public const float frameTime = 0.02f;
        public static bool quitRequested;
        public static event Action Resetting;
        public static event Action<float> Ticked;
        public static event Action FrameEnded;

        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static double fixedPending;

        public static void RunFrames(int n = 1)
        {
            for (int i = 0; i < n; i++) Frame();
        }

        static void Frame()
        {
            // Each frame lasts a fixed 0.02 s times timeScale, where Unity measures real time, so
            // at a timeScale of 0.5 every frame gets 0.01.
            float dt = frameTime * Time.timeScale;
            Time.frameCount++;
            Time.deltaTime = dt;
            Time.now += dt;
            // A key queued by PressKey counts as down for one frame only, in place of the input
            // devices Unity reads.
            Input.down.UnionWith(Input.pending);
            Input.pending.Clear();
            Each(null);
            for (fixedPending += dt; fixedPending >= frameTime - 1e-6; fixedPending -= frameTime)
            {
                Time.deltaTime = frameTime;
                Each("FixedUpdate");
                Physics2D.Step(frameTime);
            }
            Time.deltaTime = dt;
            Each("Update");
            Ticked?.Invoke(dt);
            Coroutine.ResumeAll();
            Each("LateUpdate");
            FrameEnded?.Invoke();
            Input.down.Clear();
        }

        // Sends a message to every live, enabled behaviour; Start runs first for those not yet started.
        static void Each(string message)
        {
            behaviours.RemoveAll(b => b.destroyedFlag);
            foreach (var b in behaviours.ToArray())
            {
                if (!b.enabledNow) continue;
                if (!b.started)
                {
                    b.started = true;
                    if (Messages.Send(b, "Start") is IEnumerator r) b.StartCoroutine(r);
                }
                if (message != null && b.enabledNow) Messages.Send(b, message);
            }
        }

        public static void Reset()
        {
            foreach (var o in Object.all.ToArray())
                if (o is GameObject g && !g.prefab && g.transform.parentT == null) Object.DestroyImmediate(g);
            Object.all.Clear();
            behaviours.Clear();
            foreach (var c in coroutines) c.done = true;
            coroutines.Clear();
            Input.down.Clear();
            Input.pending.Clear();
            Time.Clear();
            fixedPending = 0;
            Physics2D.Clear();
            Random.InitState(0);
            quitRequested = false;
            Resetting?.Invoke();
        }

        public static T MakePrefab<T>(T obj) where T : Object
        {
            var g = obj as GameObject ?? (obj as Component)?.gameObject;
            if (g == null) return obj;
            g.SetPrefab(true);
            g.transform.SetParent(null, true);
            return obj;
        }

        public static void PressKey(KeyCode key) => Input.pending.Add(key);
        public static Coroutine StartCoroutine(IEnumerator routine) => Coroutine.Start(routine, null);
        public static void StopCoroutine(Coroutine c) { if (c != null) c.done = true; }
    }

    // Message methods found by name (any visibility, inherited too), cached per type.
    internal static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

        internal static object Send(object target, string name, params object[] args)
        {
            var key = (target.GetType(), name);
            if (!cache.TryGetValue(key, out var m)) cache[key] = m = Find(key.Item1, name, args.Length);
            if (m == null) return null;
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); return null; }
        }

        static MethodInfo Find(Type t, string name, int argCount)
        {
            for (; t != null; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == argCount && !m.IsGenericMethodDefinition) return m;
            return null;
        }
    }
}
