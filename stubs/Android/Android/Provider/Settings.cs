// Stand-in for Android.Provider.Settings (Mono.Android).
using System;
using System.IO;
using Android.Content;

namespace Android.Provider
{
    public sealed partial class Settings
    {
        public const string ActionApplicationDetailsSettings = "android.settings.APPLICATION_DETAILS_SETTINGS";
        public const string ActionLocationSourceSettings = "android.settings.LOCATION_SOURCE_SETTINGS";

        public sealed partial class Secure
        {
            public const string AndroidId = "android_id";

            /// <summary>The android id is made once per device (data folder) and kept.</summary>
            public static string? GetString(ContentResolver? resolver, string name)
            {
                // Unlike Android, every other setting gives null here, and the resolver is
                // ignored.
                if (name != AndroidId) return null;
                var path = Path.Combine(StandIn.Host.DataDirectory, "android_id");
                if (!File.Exists(path)) File.WriteAllText(path, Guid.NewGuid().ToString("N").Substring(0, 16));
                return File.ReadAllText(path);
            }
        }
    }
}
