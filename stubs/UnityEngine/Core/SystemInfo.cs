// Stand-in for the Unity engine (UnityEngine): the device. Its unique identifier is made once and kept in a file
// under Application.persistentDataPath, so it stays the same across launches.
using System;
using System.IO;

namespace UnityEngine
{
    public static class SystemInfo
    {
        private static string s_DeviceId;

        public static string deviceUniqueIdentifier
        {
            get
            {
                if (s_DeviceId == null)
                {
                    string path = Path.Combine(Application.persistentDataPath, "device_id");
                    if (!File.Exists(path))
                    {
                        File.WriteAllText(path, Guid.NewGuid().ToString("N"));
                    }
                    s_DeviceId = File.ReadAllText(path).Trim();
                }
                return s_DeviceId;
            }
        }

        public static string deviceName { get { return Environment.MachineName; } }
        public static string deviceModel { get { return "PC"; } }
    }
}
