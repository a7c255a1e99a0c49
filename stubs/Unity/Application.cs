// Stand-in for the Unity engine: Application (version, persistentDataPath) and SystemInfo (deviceName).
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Answers Application and SystemInfo queries from the process environment.
    /// </summary>
    public static class Application
    {
        static string s_PersistentDataPath;

        /// <summary>
        /// A fixed value in this stub, whereas Unity returns the version set in the project's
        /// Player Settings.
        /// </summary>
        public static string version { get { return "1.0.0"; } }

        /// <summary>UNITY_PERSISTENT_DATA_PATH if set, else &lt;temp&gt;/norvabex-data; created on first use.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = s_PersistentDataPath;
                if (path == null)
                {
                    path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                    if (string.IsNullOrEmpty(path))
                    {
                        path = Path.Combine(Path.GetTempPath(), "norvabex-data");
                    }
                    SetPersistentDataPath(path);
                }
                return path;
            }
        }

        public static void SetPersistentDataPath(string path)
        {
            Directory.CreateDirectory(path);
            s_PersistentDataPath = path;
        }
    }

    public static class SystemInfo
    {
        public static string deviceName { get { return Environment.MachineName; } }
    }
}
