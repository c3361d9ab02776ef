// Stand-ins for three assets: Borodar.FarlandSkies.CloudyCrownPro.SkyboxDayNightCycle (the sky's
// time of day), Skidmarks (the skid mark strips) and PlayerPrefsExtra (values kept as JSON in
// PlayerPrefs). RVP, DG.Tweening and MaterializerLib are only named in `using` lines: empty namespaces (a namespace
// needs a type to be seen from another assembly).
using System.Collections.Generic;
using UnityEngine;

namespace RVP { internal class Empty { } }
namespace DG.Tweening { internal class Empty { } }
namespace MaterializerLib { internal class Empty { } }

namespace Borodar.FarlandSkies.CloudyCrownPro
{
    public class SkyboxDayNightCycle : MonoBehaviour
    {
        public float SecondsInAFullDay = 600;
        /// <summary>From 0 to 100 over a day.</summary>
        public float TimeOfDay;
        public bool StartTime;

        void Update()
        {
            if (StartTime) TimeOfDay = (TimeOfDay + 100 * Time.deltaTime / SecondsInAFullDay) % 100;
        }

        /// <summary>Switches the scene's non-directional lights on in the dark hours, off otherwise.</summary>
        public void QuickLightCheck()
        {
            bool dark = TimeOfDay < 25 || TimeOfDay > 80;
            foreach (Light light in FindObjectsOfType(typeof(Light)))
                if (light.type != LightType.Directional) light.enabled = dark;
        }
    }
}

public class Skidmarks : MonoBehaviour
{
    public struct Mark
    {
        public int LastIndex;
    }

    /// <summary>The marks laid, each joined to the one at LastIndex (-1: none).</summary>
    public readonly List<Mark> Marks = new List<Mark>();

    public int AddSkidMark(Vector3 pos, Vector3 normal, float intensity, int lastIndex)
    {
        Marks.Add(new Mark { LastIndex = lastIndex });
        return Marks.Count - 1;
    }
}

public static class PlayerPrefsExtra
{
    public static T Get<T>(string key, T defaultValue)
    {
        return PlayerPrefs.HasKey(key) ? JsonUtility.FromJson<T>(PlayerPrefs.GetString(key)) : defaultValue;
    }

    public static void Set<T>(string key, T value)
    {
        PlayerPrefs.SetString(key, JsonUtility.ToJson(value));
    }
}
