// Stand-in for Xamarin.Essentials.Preferences: typed values per shared name, kept in a JSON file per
// name in the device's data folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Has only string, bool, int and double overloads, where Essentials also takes long, float and
    /// DateTime.
    /// </summary>
    public static class Preferences
    {
        private const string DefaultName = "default";
        private static readonly object Lock = new();

        public static bool ContainsKey(string key) => ContainsKey(key, DefaultName);
        public static bool ContainsKey(string key, string sharedName) => Update(sharedName, values => values.ContainsKey(key));

        public static void Remove(string key) => Remove(key, DefaultName);
        public static void Remove(string key, string sharedName) => Update(sharedName, values => values.Remove(key), save: true);

        public static string Get(string key, string defaultValue) => Get(key, defaultValue, DefaultName);
        public static bool Get(string key, bool defaultValue) => Get(key, defaultValue, DefaultName);
        public static int Get(string key, int defaultValue) => Get(key, defaultValue, DefaultName);
        public static double Get(string key, double defaultValue) => Get(key, defaultValue, DefaultName);
        public static string Get(string key, string defaultValue, string sharedName) => Read(key, sharedName) ?? defaultValue;
        public static bool Get(string key, bool defaultValue, string sharedName) => Read(key, sharedName) is { } v ? bool.Parse(v) : defaultValue;
        public static int Get(string key, int defaultValue, string sharedName) => Read(key, sharedName) is { } v ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public static double Get(string key, double defaultValue, string sharedName) => Read(key, sharedName) is { } v ? double.Parse(v, CultureInfo.InvariantCulture) : defaultValue;

        public static void Set(string key, string value) => Set(key, value, DefaultName);
        public static void Set(string key, bool value) => Set(key, value, DefaultName);
        public static void Set(string key, int value) => Set(key, value, DefaultName);
        public static void Set(string key, double value) => Set(key, value, DefaultName);
        public static void Set(string key, string value, string sharedName) => Write(key, value, sharedName);
        public static void Set(string key, bool value, string sharedName) => Write(key, value.ToString(), sharedName);
        public static void Set(string key, int value, string sharedName) => Write(key, value.ToString(CultureInfo.InvariantCulture), sharedName);
        public static void Set(string key, double value, string sharedName) => Write(key, value.ToString("R", CultureInfo.InvariantCulture), sharedName);

        private static string? Read(string key, string sharedName) => Update(sharedName, values => values.TryGetValue(key, out var v) ? v : null);

        /// <summary>A null value removes the key, as Essentials does.</summary>
        private static void Write(string key, string? value, string sharedName) => Update(sharedName, values =>
        {
            if (value == null) values.Remove(key);
            else values[key] = value;
            return true;
        }, save: true);

        /// <summary>
        /// Keeps each shared name as a JSON file of strings, read whole on every call and rewritten
        /// on each change, where Essentials on Android uses SharedPreferences.
        /// </summary>
        private static T Update<T>(string sharedName, Func<Dictionary<string, string>, T> action, bool save = false)
        {
            lock (Lock)
            {
                var directory = Path.Combine(Android.StandIn.Host.DataDirectory, "preferences");
                var path = Path.Combine(directory, sharedName + ".json");
                var values = File.Exists(path)
                    ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))!
                    : new Dictionary<string, string>();
                var result = action(values);
                if (save)
                {
                    Directory.CreateDirectory(directory);
                    File.WriteAllText(path, JsonSerializer.Serialize(values));
                }
                return result;
            }
        }
    }
}
