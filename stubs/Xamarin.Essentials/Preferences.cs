// Stand-in for Xamarin.Essentials.Preferences, whose netstandard build throws on this OS: the
// settings are kept in preferences.json in the app's data folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Only string, bool, int and double values are kept, with no shared names; Xamarin.Essentials
    /// also has long, float and DateTime overloads and Remove, Clear and ContainsKey.
    /// </summary>
    public static class Preferences
    {
        private static readonly object _lock = new object();

        private static string FilePath => Path.Combine(FileSystem.AppDataDirectory, "preferences.json");

        public static string Get(string key, string defaultValue) => Read(key) ?? defaultValue;

        public static bool Get(string key, bool defaultValue) => Read(key) is string s ? bool.Parse(s) : defaultValue;

        public static int Get(string key, int defaultValue) => Read(key) is string s ? int.Parse(s, CultureInfo.InvariantCulture) : defaultValue;

        public static double Get(string key, double defaultValue) => Read(key) is string s ? double.Parse(s, CultureInfo.InvariantCulture) : defaultValue;

        public static void Set(string key, string value) => Write(key, value);

        public static void Set(string key, bool value) => Write(key, value.ToString());

        public static void Set(string key, int value) => Write(key, value.ToString(CultureInfo.InvariantCulture));

        public static void Set(string key, double value) => Write(key, value.ToString("R", CultureInfo.InvariantCulture));

        private static Dictionary<string, string> Load()
        {
            return File.Exists(FilePath)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                : new Dictionary<string, string>();
        }

        private static string Read(string key)
        {
            lock (_lock)
                return Load().TryGetValue(key, out var value) ? value : null;
        }

        private static void Write(string key, string value)
        {
            lock (_lock)
            {
                var values = Load();
                if (value == null)
                    values.Remove(key);
                else
                    values[key] = value;
                File.WriteAllText(FilePath, JsonSerializer.Serialize(values, new JsonSerializerOptions { WriteIndented = true }));
            }
        }
    }
}
