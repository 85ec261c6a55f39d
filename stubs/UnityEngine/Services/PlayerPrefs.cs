// Stand-in for the Unity engine: PlayerPrefs, kept in a text file (PLAYERPREFS_PATH) that every change rewrites.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> _prefs;

        static string FilePath =>
            Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") is string p && p.Length > 0
                ? p : Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");

        internal static void Reload() { _prefs = null; }

        static Dictionary<string, object> Prefs
        {
            get
            {
                if (_prefs != null) return _prefs;
                _prefs = new Dictionary<string, object>();
                string path = FilePath;
                if (!File.Exists(path)) return _prefs;
                foreach (string line in File.ReadAllLines(path))
                {
                    string[] f = line.Split('\t');
                    if (f.Length != 3) continue;
                    string key = Unescape(f[1]);
                    if (f[0] == "int") _prefs[key] = int.Parse(f[2], CultureInfo.InvariantCulture);
                    else if (f[0] == "float") _prefs[key] = float.Parse(f[2], CultureInfo.InvariantCulture);
                    else if (f[0] == "string") _prefs[key] = Unescape(f[2]);
                }
                return _prefs;
            }
        }

        /// <summary>
        /// Every set rewrites the whole file at once, unlike Unity, which writes on Save or when
        /// the application quits.
        /// </summary>
        static void Set(string key, object value) { Prefs[key] = value; Save(); }

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");

        public static int GetInt(string key, int defaultValue = 0) =>
            Prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) =>
            Prefs.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") =>
            Prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue;

        public static void Save()
        {
            var sb = new StringBuilder();
            foreach (var e in Prefs)
            {
                string type = e.Value is int ? "int" : e.Value is float ? "float" : "string";
                string value = e.Value is string s ? Escape(s) : Convert.ToString(e.Value, CultureInfo.InvariantCulture);
                sb.Append(type).Append('\t').Append(Escape(e.Key)).Append('\t').Append(value).Append('\n');
            }
            string path = FilePath;
            string dir = Path.GetDirectoryName(Path.GetFullPath(path));
            Directory.CreateDirectory(dir);
            File.WriteAllText(path, sb.ToString());
        }

        static string Escape(string s) =>
            s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");

        static string Unescape(string s)
        {
            var sb = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c != '\\' || i + 1 == s.Length) { sb.Append(c); continue; }
                char n = s[++i];
                sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
            }
            return sb.ToString();
        }
    }
}
