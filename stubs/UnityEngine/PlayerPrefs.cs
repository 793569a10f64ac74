// Stand-in for Unity's PlayerPrefs (the engine is not rebuilt): kept in a file in the persistent
// folder, one "key<TAB>value" line each, so that what is saved outlives a restart.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, string> s_values;
        static string s_path;

        static Dictionary<string, string> Values
        {
            get
            {
                var path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
                if (s_path != path)
                {
                    s_path = path;
                    s_values = File.Exists(path)
                        ? File.ReadAllLines(path).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1])
                        : new Dictionary<string, string>();
                }
                return s_values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string value;
            int result;
            // Values are written to the file only by Save, whereas Unity also writes preferences
            // on its own when the application quits.
            return Values.TryGetValue(key, out value) && int.TryParse(value, out result) ? result : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value.ToString();
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string value;
            return Values.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
        }

        public static void Save()
        {
            var lines = Values.Select(p => p.Key + "\t" + p.Value).ToArray();
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(s_path, lines);
        }
    }
}
