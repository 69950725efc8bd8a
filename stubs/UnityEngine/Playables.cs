// Stand-in for UnityEngine.Playables (Unity Timeline, not rebuilt): a director records what it played, when, and for how long; no track runs.
using System;
using System.Collections.Generic;

namespace UnityEngine.Playables
{
    public enum PlayState { Paused, Playing }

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

        bool playing;
        float startedAt;

        double Duration => playableAsset != null ? playableAsset.duration : 0;

        // Playing from Play until Stop or until the asset's duration has passed in game time.
        public PlayState state => playing && Time.time - startedAt < Duration ? PlayState.Playing : PlayState.Paused;
        public double time => playing ? Math.Min(Time.time - startedAt, Duration) : 0;

        public void Play()
        {
            playing = true;
            startedAt = Time.time;
            played.Add((playableAsset, startedAt));
        }

        public void Play(PlayableAsset asset)
        {
            playableAsset = asset;
            Play();
        }

        public void Stop() => playing = false;

        public void SetGenericBinding(Object key, Object value)
        {
            bindings.RemoveAll(b => ReferenceEquals(b.Key, key));
            bindings.Add(new KeyValuePair<Object, Object>(key, value));
        }

        public Object GetGenericBinding(Object key) => bindings.Find(b => ReferenceEquals(b.Key, key)).Value;
    }
}
