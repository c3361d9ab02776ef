// Stand-in for the XboxCtrlrInput gamepad library (a device): it reads the pad state that the host
// sets for each frame.
using System.Collections.Generic;
using System.Linq;

namespace XboxCtrlrInput
{
    /// <summary>
    /// There are only two pads here, and Any means both; the library also names Third and Fourth
    /// controllers.
    /// </summary>
    public enum XboxController { Any, First, Second }
    public enum XboxButton { A, B, X, Y, Start, Back }
    public enum XboxAxis { LeftStickX, LeftStickY, LeftTrigger, RightTrigger }
    public enum XboxDPad { Up, Down, Left, Right }

    /// <summary>Host side: one pad's state.</summary>
    public class XboxPad
    {
        public readonly HashSet<XboxButton> Held = new HashSet<XboxButton>(), Down = new HashSet<XboxButton>();
        public readonly HashSet<XboxDPad> DPadDown = new HashSet<XboxDPad>();
        public readonly Dictionary<XboxAxis, float> Axes = new Dictionary<XboxAxis, float>();
    }

    public static class XCI
    {
        /// <summary>Host side: the two pads, First and Second.</summary>
        public static readonly XboxPad[] Pads = { new XboxPad(), new XboxPad() };

        static IEnumerable<XboxPad> Of(XboxController c) { return c == XboxController.Any ? Pads : new[] { Pads[(int)c - 1] }; }

        public static bool GetButton(XboxButton b, XboxController c = XboxController.Any) { return Of(c).Any(p => p.Held.Contains(b)); }
        public static bool GetButtonDown(XboxButton b, XboxController c = XboxController.Any) { return Of(c).Any(p => p.Down.Contains(b)); }
        public static bool GetDPadDown(XboxDPad d, XboxController c = XboxController.Any) { return Of(c).Any(p => p.DPadDown.Contains(d)); }
        public static float GetAxis(XboxAxis a, XboxController c = XboxController.Any)
        {
            return Of(c).Select(p => p.Axes.TryGetValue(a, out var v) ? v : 0).FirstOrDefault(v => v != 0);
        }

        internal static void EndFrame()
        {
            foreach (var p in Pads) { p.Held.ExceptWith(p.Down); p.Down.Clear(); p.DPadDown.Clear(); }
        }
        internal static void Reset()
        {
            EndFrame();
            foreach (var p in Pads) { p.Held.Clear(); p.Axes.Clear(); }
        }
    }
}
