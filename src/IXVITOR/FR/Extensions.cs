/*
 * Small helpers: a "width x height" label and a screen-size check for Resolution, string
 * truncation, and a copy of a Vector3 with a new y.
 */
using UnityEngine;

namespace IXVITOR.FR
{
    public static class ResolutionExtensions
    {
        public static string GetShortName(this Resolution res)
        {
            return res.width + " x " + res.height;
        }

        public static bool IsCurrent(this Resolution res)
        {
            // Compares only against the current screen size; refresh rate is ignored.
            return res.width == Screen.width && res.height == Screen.height;
        }

    }
    public static class StringExtensions
    {
        public static string Truncate(this string value, int maxLength)
        {
            if (string.IsNullOrEmpty(value)) return value;
            // "abcdef" with 3 gives "abc"; a negative maxLength makes Substring throw.
            return value.Length <= maxLength ? value : value.Substring(0, maxLength);
        }
    }
    public static class VectorExtensions
    {
        public static Vector3 WithY(this Vector3 v, float y)
        {
            return new Vector3(v.x, y, v.z);
        }
    }
}
