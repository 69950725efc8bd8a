// Stand-in for UnityEngine.Input and KeyCode (Unity engine, not rebuilt): keys pressed through EngineLoop.PressKey.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { Escape = 27, G = 103, H = 104, K = 107, P = 112 }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), pending = new HashSet<KeyCode>();
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    }
}
