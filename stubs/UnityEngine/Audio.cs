// Stand-in for UnityEngine's AudioSource, AudioClip and UnityEngine.Audio.AudioMixer (Unity engine, not rebuilt): nothing sounds, what played is remembered.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) => new AudioClip { name = name };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        // Every clip started, by Play or PlayOneShot, in order.
        public readonly List<AudioClip> played = new List<AudioClip>();

        public void Play()
        {
            if (clip != null) played.Add(clip);
        }

        public void Stop() { }

        public void PlayOneShot(AudioClip oneShot)
        {
            if (oneShot != null) played.Add(oneShot);
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();

        public AudioMixer() { }

        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);

        public bool SetFloat(string name, float value)
        {
            values[name] = value;
            return true;
        }
    }
}
