/*
 * Stores typed models in intents as JSON strings and reads them back. It also reads parcelable
 * extras with the call that suits the running Android version.
 */
using System.Text.Json;
using Android.Content;
using Android.OS;
using Java.Lang;

namespace CalendarWidget.CalendarWidgetApp.Intents
{
    public static class Extras
    {
        public static void PutExtra<T>(this Intent intent, string key, T model)
        {
            intent.PutExtra(key, JsonSerializer.Serialize(model));
        }

        public static T GetExtra<T>(this Intent intent, string key)
        {
            // A null intent, or a missing, empty or whitespace value, returns default(T) instead
            // of throwing.
            var json = intent?.GetStringExtra(key);
            if (string.IsNullOrWhiteSpace(json))
            {
                return default(T);
            }

            return JsonSerializer.Deserialize<T>(json);
        }

        public static T GetParcelableExtra<T>(this Intent intent, string name) where T : Java.Lang.Object
        {
            T extra;
            // API 33 and later use the typed lookup; older versions use the untyped call and a
            // cast, which gives null for a missing extra.
            if (global::Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.Tiramisu)
            {
                extra = (T) intent.GetParcelableExtra(name, Class.FromType(typeof(T)));
            }
            else
            {
                extra = (T) intent.GetParcelableExtra(name)!;
            }

            return extra;
        }
    }
}
