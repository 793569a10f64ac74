// Stand-in for Unity's Application (the engine is not rebuilt): the host sets platform and
// dataPath; persistentDataPath is the PERSISTENT_DATA_PATH setting; Quit ends the host's loop.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static RuntimePlatform platform { get; set; }

        public static string dataPath { get; set; }

        public static string streamingAssetsPath { get { return dataPath + "/StreamingAssets"; } }

        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                return string.IsNullOrEmpty(path)
                    ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "UnityPlayer")
                    : path;
            }
        }

        /// <summary>
        /// Set by Quit; the host stops running frames.
        /// </summary>
        public static bool HasQuit { get; internal set; }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            HasQuit = true;
        }
    }
}
