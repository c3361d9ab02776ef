// Stand-in for the Unity engine (UnityEngine): WWW, PlayerPrefs and JsonUtility.
// WWW makes a real HTTP GET, but only to the server that FR_WEB_SERVER names (on this machine):
// the game's own fixed host is never reached, and without the setting a request fails as it
// does with no network. PlayerPrefs are kept in a JSON file (FR_PLAYERPREFS names another).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;

namespace UnityEngine
{
    public class WWW
    {
        public string text { get; private set; }
        public bool isDone { get; private set; }
        public Dictionary<string, string> responseHeaders { get; private set; }

        public WWW(string url)
        {
            text = string.Empty;
            responseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            var server = Environment.GetEnvironmentVariable("FR_WEB_SERVER");
            if (string.IsNullOrEmpty(server))
            {
                isDone = true;
                return;
            }
            try
            {
                using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) })
                using (var response = client.GetAsync(server.TrimEnd('/') + new Uri(url).PathAndQuery).Result)
                {
                    text = response.Content.ReadAsStringAsync().Result;
                    foreach (var h in response.Headers.Concat(response.Content.Headers))
                        responseHeaders[h.Key] = string.Join(", ", h.Value);
                }
            }
            catch (Exception)
            {
                // A request that fails leaves the text empty, as with no network.
            }
            isDone = true;
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> _values;

        static string Path
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("FR_PLAYERPREFS");
                return string.IsNullOrEmpty(path)
                    ? System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "IXVITOR", "FR", "prefs.json")
                    : path;
            }
        }
        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (_values == null)
                    _values = File.Exists(Path) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(Path)) : new Dictionary<string, JsonElement>();
                return _values;
            }
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
        }
        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : defaultValue;
        }
        public static void SetString(string key, string value) { Values[key] = JsonSerializer.SerializeToElement(value); }
        public static void SetInt(string key, int value) { Values[key] = JsonSerializer.SerializeToElement(value); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static void Save()
        {
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(Path)));
            File.WriteAllText(Path, JsonSerializer.Serialize(Values));
        }
        /// <summary>Host side: forget what was read, so the file (or another one that FR_PLAYERPREFS names) is read again.</summary>
        public static void Reload() { _values = null; }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true };
        public static string ToJson(object obj) { return JsonSerializer.Serialize(obj, obj.GetType(), Options); }
        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, Options); }
    }
}
