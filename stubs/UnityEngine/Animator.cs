// Stand-in for UnityEngine's Animator (Unity engine, not rebuilt): no animation runs; parameter calls are accepted and ignored.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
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

        public void SetTrigger(int id) { }
        public void SetFloat(int id, float value) { }
        public void SetBool(int id, bool value) { }
        public void Rebind() { }
    }
}
