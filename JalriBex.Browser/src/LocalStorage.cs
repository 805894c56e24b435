/*
 * Keeps string values in one JSON file in the profile folder. Each call reads the whole file, and
 * SaveData writes it back whole; the sync lock serialises these calls within one process.
 */
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace JalriBex.Browser
{
    /// <summary>
    /// Values kept in one file in the profile folder, so that they outlive the process.
    /// </summary>
    static class LocalStorage
    {
        private static readonly object sync = new object();

        private static string storageFile()
        {
            return GeneralHandler.appProfile() + "\\local-storage.json";
        }

        private static Dictionary<string, string> load()
        {
            if (!File.Exists(storageFile()))
                return new Dictionary<string, string>();
            return JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(storageFile()));
        }

        public static void SaveData(string key, string value)
        {
            lock (sync)
            {
                Dictionary<string, string> data = load();
                // Setting an existing key overwrites its value.
                data[key] = value;
                // The profile folder is created on first save, so writing the file does not fail
                // for a missing folder.
                Directory.CreateDirectory(GeneralHandler.appProfile());
                File.WriteAllText(storageFile(), JsonConvert.SerializeObject(data));
            }
        }

        /// <summary>
        /// Null for a key never saved.
        /// </summary>
        public static string ReadData(string key)
        {
            lock (sync)
            {
                string value;
                return load().TryGetValue(key, out value) ? value : null;
            }
        }

        public static void CleanData(string key)
        {
            // Stores "" instead of removing the key, so ReadData then returns "" rather than null.
            SaveData(key, "");
        }
    }
}
