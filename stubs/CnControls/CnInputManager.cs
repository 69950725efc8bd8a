// Stand-in for CN Controls' CnInputManager (virtual joystick package, not rebuilt): axes and buttons fed by the host.
using System.Collections.Generic;
using UnityEngine;

namespace CnControls
{
    public static class CnInputManager
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();

        // Down and up last one frame; a reset forgets everything.
        static CnInputManager()
        {
            EngineLoop.FrameEnded += () => { down.Clear(); up.Clear(); };
            EngineLoop.Resetting += () => { axes.Clear(); held.Clear(); down.Clear(); up.Clear(); };
        }

        public static void SetAxis(string name, float value) => axes[name] = value;

        public static void PressButton(string name)
        {
            if (held.Add(name)) down.Add(name);
        }

        public static void ReleaseButton(string name)
        {
            if (held.Remove(name)) up.Add(name);
        }

        public static float GetAxisRaw(string name) => axes.TryGetValue(name, out var v) ? v : 0;
        public static bool GetButtonDown(string name) => down.Contains(name);
        public static bool GetButtonUp(string name) => up.Contains(name);
    }
}
