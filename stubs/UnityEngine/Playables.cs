// Stand-in for UnityEngine.Playables (Unity Timeline, not rebuilt): a director records what it played and when, and its bindings;
// an activation track shows its bound object while the timeline plays, no other track runs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Playables
{
    [Serializable]
    public struct PlayableBinding
    {
        public string streamName;
        public Object sourceObject;
    }

    public class PlayableAsset : ScriptableObject
    {
        public double duration;
        public List<PlayableBinding> outputs = new List<PlayableBinding>();
    }

    public class PlayableDirector : Behaviour
    {
        public PlayableAsset playableAsset;
        // Every Play: the asset and the game time (Time.time) it started at.
        public readonly List<(PlayableAsset asset, float at)> played = new List<(PlayableAsset, float)>();
        public readonly List<KeyValuePair<Object, Object>> bindings = new List<KeyValuePair<Object, Object>>();

        public void Play()
        {
            played.Add((playableAsset, Time.time));
            foreach (var b in bindings)
                if (b.Value is GameObject g && playableAsset != null
                    && playableAsset.outputs.Exists(o => o.sourceObject == b.Key && o.streamName.StartsWith("Activation Track")))
                    EngineLoop.StartCoroutine(Show(g, (float)playableAsset.duration));
        }

        static IEnumerator Show(GameObject g, float seconds)
        {
            g.SetActive(true);
            yield return new WaitForSeconds(seconds);
            g.SetActive(false);
        }

        public void Play(PlayableAsset asset)
        {
            playableAsset = asset;
            Play();
        }

        public void SetGenericBinding(Object key, Object value)
        {
            bindings.RemoveAll(b => ReferenceEquals(b.Key, key));
            bindings.Add(new KeyValuePair<Object, Object>(key, value));
        }
    }
}
