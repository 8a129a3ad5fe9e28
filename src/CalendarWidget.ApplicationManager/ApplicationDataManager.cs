/*
 * Wraps Xamarin.Essentials Preferences with typed getters and a SetValue overload per type.
 * Collections are stored as JSON strings. Nullable ints and doubles are stored by whether the key
 * exists: a null write removes the key, and a read of a missing key returns the caller's default.
 * Guids are stored as their string form.
 */
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using System.Text.Json;

namespace CalendarWidget.ApplicationManager {
    public static class ApplicationDataManager {
        public static IReadOnlyCollection<T> GetCollection<T>(String key) {
            var jsonData = Preferences.Get(key, "");
            // A missing or blank entry gives null rather than an empty collection.
            if (String.IsNullOrWhiteSpace(jsonData)) {
                return null;
            }

            // The data is always read back as a List<T>, whatever enumerable type was saved.
            return JsonSerializer.Deserialize<List<T>>(jsonData);
        }
        
        public static void SetCollection<T>(String key, IEnumerable<T> collection) {
            Preferences.Set(key, JsonSerializer.Serialize(collection));
        }
        
        public static String GetStringValue(String key, String defaultValue = "") {
            return Preferences.Get(key, defaultValue);
        }
        
        public static void SetValue(String key, String value) {
            Preferences.Set(key, value);
        }

        public static Guid? GetGuidValue(String key) {
            // A missing key reads as an empty string, which fails to parse, so both missing and
            // malformed values give null.
            if (Guid.TryParse(Preferences.Get(key, ""), out var result)) {
                return result;
            }

            return null;
        }
        
        public static void SetValue(String key, Guid value) {
            Preferences.Set(key, value.ToString());
        }

        public static Boolean GetBoolValue(String key, Boolean defaultValue = false) {
            return Preferences.Get(key, defaultValue);
        }
        
        public static void SetValue(String key, Boolean value) {
            Preferences.Set(key, value);
        }

        public static Int32 GetIntValue(String key, Int32 defaultValue = 0) {
            return Preferences.Get(key, defaultValue);
        }
        
        public static void SetValue(String key, Int32 value) {
            Preferences.Set(key, value);
        }

        public static Int32? GetNullableIntValue(String key, Int32? defaultValue = null) {
            // The key being absent is what marks a stored null, which is why this check comes
            // first.
            if (!Preferences.ContainsKey(key)) {
                return defaultValue;
            }
            
            // The key exists here, so the fallback passed to Get (0 for a null default) applies
            // only if the stored value can't be read.
            return Preferences.Get(key, defaultValue.GetValueOrDefault());
        }
        
        public static void SetValue(String key, Int32? value) {
            if (value == null) {
                // Removing the key keeps a null distinct from any stored number.
                Preferences.Remove(key);
            }
            else {
                Preferences.Set(key, value.Value);
            }
        }
        
        public static Double? GetNullableDoubleValue(String key, Double? defaultValue = null) {
            if (!Preferences.ContainsKey(key)) {
                return defaultValue;
            }
            
            return Preferences.Get(key, defaultValue.GetValueOrDefault());
        }
        
        public static void SetValue(String key, Double? value) {
            if (value == null) {
                Preferences.Remove(key);
            }
            else {
                Preferences.Set(key, value.Value);
            }
        }
    }
}
