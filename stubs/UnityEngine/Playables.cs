// Stand-in for UnityEngine.Playables (Unity Timeline, not rebuilt): a director records what it played and when, and its bindings; no track runs.
using System;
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

        public void Play() => played.Add((playableAsset, Time.time));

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
