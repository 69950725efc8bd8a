// Stand-in for UnityEngine's Animator (Unity engine, not rebuilt): no animation runs; parameter calls are accepted and
// ignored, and a trigger fires the events of the clip it plays.
using System.Collections;

namespace UnityEngine
{
    // An event of a clip: the method sent to the animated object's components, at a time after the clip starts.
    [System.Serializable]
    public class AnimationEvent
    {
        public string functionName;
        public float time;
    }

    // What the stand-in keeps of a clip of the controller: the trigger that plays it and its events.
    [System.Serializable]
    public class AnimatorClip
    {
        public string trigger;
        public AnimationEvent[] events;
    }

    public class Animator : Behaviour
    {
        public AnimatorClip[] clips = new AnimatorClip[0];

        // A fixed hash of the name (FNV-1a), the same in every run.
        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (var c in name) h = (h ^ c) * 16777619;
                return h;
            }
        }

        public void SetTrigger(int id)
        {
            foreach (var clip in clips)
                if (StringToHash(clip.trigger) == id)
                    foreach (var e in clip.events) EngineLoop.StartCoroutine(Fire(e));
        }

        // As in the engine, the event reaches every script on the object while the animator plays.
        IEnumerator Fire(AnimationEvent e)
        {
            yield return new WaitForSeconds(e.time);
            if (this == null || !enabled || !gameObject.activeInHierarchy) yield break;
            foreach (var b in GetComponents<MonoBehaviour>()) Messages.Send(b, e.functionName);
        }

        public void SetFloat(int id, float value) { }
        public void SetBool(int id, bool value) { }
        public void Rebind() { }
    }
}
