// Stand-in for the Unity engine (UnityEngine): input, cursor, screen, quality settings, the
// application, immediate-mode GUI and scene loading, each set or read by the host for a frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        Return, Escape, UpArrow, DownArrow, LeftArrow, RightArrow, KeypadEnter,
        A, D, G, N, R, S, W, Y, Alpha1, Alpha2, Keypad1, Keypad2,
        LeftShift, LeftControl, LeftAlt, Mouse0, Mouse1, Mouse2
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly Dictionary<string, KeyCode[]> buttons = new Dictionary<string, KeyCode[]>
        {
            { "Fire1", new[] { KeyCode.LeftControl, KeyCode.Mouse0 } },
            { "Fire2", new[] { KeyCode.LeftAlt, KeyCode.Mouse1 } },
            { "Fire3", new[] { KeyCode.LeftShift, KeyCode.Mouse2 } },
        };
        /// <summary>Host side: the mouse's movement in this frame, and the names of the pads plugged in.</summary>
        public static Vector3 mouseDelta;
        public static string[] joystickNames = new string[0];
        public static Vector3 mousePosition;

        /// <summary>Host side: a key or mouse button goes down (held until released).</summary>
        public static void Press(KeyCode key) { if (held.Add(key)) down.Add(key); }
        public static void Release(KeyCode key) { if (held.Remove(key)) up.Add(key); }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool GetMouseButtonUp(int button) { return up.Contains(KeyCode.Mouse0 + button); }
        /// <summary>
        /// An unknown button name throws KeyNotFoundException here; Unity throws ArgumentException
        /// saying the button is not set up.
        /// </summary>
        public static bool GetButton(string name) { return buttons[name].Any(held.Contains); }
        public static bool GetButtonDown(string name) { return buttons[name].Any(down.Contains); }
        public static string[] GetJoystickNames() { return joystickNames.ToArray(); }
        public static float GetAxis(string name)
        {
            switch (name)
            {
                // Jumps straight to -1, 0 or 1; Unity smooths keyboard axes toward these values
                // with sensitivity and gravity.
                case "Vertical": return Key(KeyCode.UpArrow, KeyCode.W) - Key(KeyCode.DownArrow, KeyCode.S);
                case "Horizontal": return Key(KeyCode.RightArrow, KeyCode.D) - Key(KeyCode.LeftArrow, KeyCode.A);
                case "Mouse X": return mouseDelta.x;
                case "Mouse Y": return mouseDelta.y;
            }
            throw new ArgumentException("Input Axis " + name + " is not setup.");
        }
        static float Key(KeyCode a, KeyCode b) { return held.Contains(a) || held.Contains(b) ? 1 : 0; }

        internal static void EndFrame() { down.Clear(); up.Clear(); mouseDelta = Vector3.zero; }
        internal static void Reset() { held.Clear(); EndFrame(); joystickNames = new string[0]; mousePosition = Vector3.zero; }
    }

    public enum CursorLockMode { None }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState;
    }

    public struct Resolution
    {
        public int width, height, refreshRate;
    }

    public static class Screen
    {
        public static int width, height;
        public static bool fullScreen;
        /// <summary>Host side: the sizes that the display offers.</summary>
        public static Resolution[] resolutions;
        /// <summary>
        /// Takes effect at once; Unity changes the resolution when the current frame ends.
        /// </summary>
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
        internal static void Reset()
        {
            SetResolution(1920, 1080, true);
            resolutions = new Resolution[0];
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
            QualitySettings.level = 0;
            QualitySettings.names = new[] { "Low", "Medium", "High" };
            RenderSettings.ambientLight = Color.grey;
            Random.Reset();
        }
        static Screen() { Reset(); }
    }

    public static class QualitySettings
    {
        internal static int level;
        /// <summary>Host side: the quality levels of the project's settings.</summary>
        public static string[] names = { "Low", "Medium", "High" };
        public static int GetQualityLevel() { return level; }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = index; }
    }

    public static class Application
    {
        /// <summary>Host side: what the game asked of the application, as it happens.</summary>
        public static Action<string> UrlOpened;
        public static bool QuitRequested { get; private set; }
        public static void OpenURL(string url) { UrlOpened?.Invoke(url); }
        /// <summary>
        /// Only sets a flag; Unity closes the player.
        /// </summary>
        public static void Quit() { QuitRequested = true; }
        internal static void Reset() { QuitRequested = false; }
    }

    public static class GUI
    {
        /// <summary>Host side: what OnGUI drew in the last frame.</summary>
        public static readonly List<string> drawn = new List<string>();
        public static void Box(Rect position, string text) { drawn.Add(text); }
        public static void Label(Rect position, string text) { drawn.Add(text); }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static string _active = "", _pending;

        /// <summary>Host side: the builder of the scene that the game loads by this name.</summary>
        public static void AddScene(string name, Action builder) { builders[name] = builder; }
        public static Scene GetActiveScene() { return new Scene { name = _active }; }
        public static void LoadScene(string name)
        {
            // An unknown name throws here; Unity logs an error and loads nothing.
            if (!builders.ContainsKey(name)) throw new ArgumentException("Scene '" + name + "' couldn't be loaded");
            _pending = name;
        }

        internal static void LoadPending()
        {
            if (_pending == null) return;
            _active = _pending;
            _pending = null;
            World.Clear(false);
            World.Build(builders[_active]);
        }
        internal static void Reset() { _active = ""; _pending = null; }
    }
}
