// Stand-in for UnityEngine's AudioSource, AudioClip and UnityEngine.Audio.AudioMixer (Unity engine, not rebuilt): nothing sounds, what played is remembered.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public int samples, channels, frequency;
        public float length => frequency > 0 ? (float)samples / frequency : 0;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;

        // Every clip started, by Play or PlayOneShot, in order.
        public readonly List<AudioClip> played = new List<AudioClip>();

        bool playing;
        float startedAt;

        // Playing from Play until Stop or, unless looping, until the clip's length has passed in game time.
        public bool isPlaying => playing && clip != null && (loop || Time.time - startedAt < clip.length);

        public void Play()
        {
            if (clip == null) return;
            playing = true;
            startedAt = Time.time;
            played.Add(clip);
        }

        public void Stop() => playing = false;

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
