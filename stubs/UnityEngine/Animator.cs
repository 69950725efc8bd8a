// Stand-in for UnityEngine's Animator (Unity engine, not rebuilt): no animation runs; parameters and triggers are recorded.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        public readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        // Every trigger set, in order (kept across Rebind).
        public readonly List<int> triggers = new List<int>();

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

        public void SetTrigger(int id) => triggers.Add(id);
        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        public void SetFloat(int id, float value) => floats[id] = value;
        public void SetFloat(string name, float value) => SetFloat(StringToHash(name), value);
        public void SetBool(int id, bool value) => bools[id] = value;
        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public float GetFloat(int id) => floats.TryGetValue(id, out var v) ? v : 0;
        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public bool GetBool(int id) => bools.TryGetValue(id, out var v) && v;
        public bool GetBool(string name) => GetBool(StringToHash(name));

        // Parameters go back to their defaults.
        public void Rebind()
        {
            floats.Clear();
            bools.Clear();
        }
    }
}
