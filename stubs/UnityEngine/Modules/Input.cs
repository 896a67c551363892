// Stand-in for the Unity engine: Input (a state the host sets between frames), KeyCode,
// TouchScreenKeyboardType, Screen (a 1080x1920 portrait phone), QualitySettings and Gizmos (draw
// nothing).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Escape = 27 }

    public enum TouchScreenKeyboardType
    {
        Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress, NintendoNetworkAccount, Social, Search
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>();
        static readonly Dictionary<KeyCode, int> _upFrame = new Dictionary<KeyCode, int>();

        static Input()
        {
            EngineLoop.Resetting += () => { _held.Clear(); _upFrame.Clear(); mousePosition = Vector3.zero; };
        }

        public static Vector3 mousePosition { get; private set; }

        /// <summary>True during the frame after the key was released.</summary>
        public static bool GetKeyUp(KeyCode key) { return _upFrame.TryGetValue(key, out var f) && f == Time.frameCount; }

        /// <summary>Host only: presses or releases a key, seen by the game in the next frame.</summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (down) _held.Add(key);
            else if (_held.Remove(key)) _upFrame[key] = Time.frameCount + 1;
        }

        /// <summary>Host only: moves the pointer, in pixels from the bottom-left of the screen.</summary>
        public static void SetMousePosition(Vector3 position) { mousePosition = position; }
    }

    public static class Screen
    {
        static Screen() { EngineLoop.Resetting += () => sleepTimeout = -2; }

        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }

        /// <summary>Seconds before the screen dims; -1 never, -2 the system setting.</summary>
        public static int sleepTimeout { get; set; } = -2;
    }

    public static class QualitySettings
    {
        static int _level = 5;

        static QualitySettings() { EngineLoop.Resetting += () => _level = 5; }

        public static string[] names { get { return new[] { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" }; } }

        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) { _level = Mathf.Clamp(index, 0, names.Length - 1); }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
