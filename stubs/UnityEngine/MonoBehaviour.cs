// Stand-in for UnityEngine.MonoBehaviour and ScriptableObject (Unity engine, not rebuilt): script bases with messages and coroutines.
using System;
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, enabledNow, started;

        // Awake once when the object first goes live, OnEnable whenever it is live and enabled.
        internal void GoLive()
        {
            if (!go.wasAlive || destroyedFlag) return;
            if (!awoken) { awoken = true; Messages.Send(this, "Awake"); }
            if (enabledFlag && !enabledNow && go.wasAlive && !destroyedFlag) { enabledNow = true; Messages.Send(this, "OnEnable"); }
        }
        internal void GoDead()
        {
            if (enabledNow) { enabledNow = false; Messages.Send(this, "OnDisable"); }
        }
        internal override void EnabledChanged() { if (enabledFlag) GoLive(); else GoDead(); }
        internal void Kill()
        {
            GoDead();
            if (awoken) { awoken = false; Messages.Send(this, "OnDestroy"); }
            StopAllCoroutines();
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!go.alive)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutine.Start(routine, this);
        }
        public void StopCoroutine(Coroutine routine) => EngineLoop.StopCoroutine(routine);
        public void StopAllCoroutines()
        {
            foreach (var c in EngineLoop.coroutines) if (c.owner == this) c.done = true;
        }
        public static void print(object message) => Debug.Log(message);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            var so = (T)Activator.CreateInstance(typeof(T), true);
            so.Created();
            return so;
        }
        internal void Created() { Messages.Send(this, "Awake"); Messages.Send(this, "OnEnable"); }
        internal override void DestroyNow()
        {
            Messages.Send(this, "OnDisable");
            Messages.Send(this, "OnDestroy");
            destroyedFlag = true;
        }
    }
}
