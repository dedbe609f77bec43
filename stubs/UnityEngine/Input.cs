// Stand-in for the Unity engine: Input, whose keys and mouse position are set by the host or a test.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { Escape = 27, P = 112, Home = 278 }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly Dictionary<KeyCode, int> downAt = new Dictionary<KeyCode, int>();

        public static Vector3 mousePosition { get; set; }

        /// <summary>Host/test: press or release a key; GetKeyDown reads true during the next frame only.</summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (!down) held.Remove(key);
            else if (held.Add(key)) downAt[key] = Time.frameCount;
        }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return downAt.TryGetValue(key, out int f) && f == Time.frameCount; }

        internal static void Reset()
        {
            held.Clear(); downAt.Clear();
            mousePosition = Vector3.zero;
        }
    }
}
