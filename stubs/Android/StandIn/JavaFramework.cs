// Stand-in for the Java side of the Android framework classes the colour-picker library builds on:
// android.preference.Preference (key, context, an int persisted in the default shared preferences file
// <package>_preferences.json in the data folder) and a Java DialogFragment that makes its own dialog.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace Android.StandIn
{
    /// <summary>The Java side of a DialogFragment class of a Java library: it builds the dialog shown for it.</summary>
    public interface IJavaDialogFragment
    {
        App.Dialog onCreateDialog(Content.Context context);
    }

    [JavaClass("android/preference/Preference")]
    public partial class JavaPreference
    {
        private static readonly object FileLock = new();
        private readonly object? _context;
        private string? _key;

        public JavaPreference(object? context) => _context = context;

        private static string FilePath => Path.Combine(Host.DataDirectory, "shared_prefs", Host.PackageName + "_preferences.json");

        public object? getContext() => _context;

        public string? getKey() => _key;

        public void setKey(string? key) => _key = key;

        /// <summary>A tap on the preference.</summary>
        public virtual void onClick() { }

        public bool persistInt(int value)
        {
            if (_key == null) return false;
            lock (FileLock)
            {
                var values = Read();
                values[_key] = value;
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath)!);
                File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
            }
            return true;
        }

        public int getPersistedInt(int defaultReturnValue) => _key != null && PersistedInt(_key) is { } value ? value : defaultReturnValue;

        /// <summary>Host control: the int a preference persisted under the key, or null.</summary>
        public static int? PersistedInt(string key) => Read().TryGetValue(key, out var value) ? value : null;

        /// <summary>Host control: taps the preference (device or test), as the preference screen would.</summary>
        public static void Click(Preferences.Preference preference) => ((JavaPreference)Jvm.Target(preference.Handle)!).onClick();

        private static Dictionary<string, int> Read()
        {
            lock (FileLock)
                return File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(FilePath)) ?? new() : new();
        }
    }
}
