/*
 * Reads and writes typed settings per widget through Xamarin.Essentials Preferences. The widget
 * id's decimal text is the store name, so each widget has its own keys. Dates are written in the
 * round-trip "O" format and parsed with the invariant culture, and collections are stored as JSON
 * arrays. A nullable int is stored by the key's presence, with null removing the key.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using Xamarin.Essentials;
using CalendarWidget.Logging.Abstractions;
using CalendarWidget.ApplicationManager;
using Microsoft.Extensions.DependencyInjection;

namespace CalendarWidget.CalendarWidgetApp.Widget;

internal class WidgetDataManager
{
    public static DateTimeOffset GetDateTimeOffsetValue(int widgetId, string key, DateTimeOffset defaultValue)
    {
        // A missing key yields the empty string, which fails TryParse and returns defaultValue.
        var value = Preferences.Get(key, "", widgetId.ToString());
        try
        {
            return DateTimeOffset.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out var dateTimeOffset) ? dateTimeOffset : defaultValue;
        }
        catch (Exception e)
        {
            var logger = ApplicationConstants.ServiceProvider.GetRequiredService<ILogger<WidgetDataManager>>();
            var errorMessage = e.Message + ". Date to parse " + value + ". UI Culture " + CultureInfo.CurrentUICulture.Name + " " + CultureInfo.CurrentUICulture.EnglishName + ". Culture " + CultureInfo.CurrentCulture.Name + " " + CultureInfo.CurrentCulture.EnglishName + ".";
            logger.LogError(errorMessage, e, true);
        }

        return defaultValue;
    }

    public static void SetDateTimeOffsetValue(int widgetId, string key, DateTimeOffset dateTimeOffset)
    {
        Preferences.Set(key, dateTimeOffset.ToString("O"), widgetId.ToString());
    }

    public static IReadOnlyCollection<T>? GetCollection<T>(int widgetId, string key)
    {
        var value = Preferences.Get(key, "", widgetId.ToString());

        // A missing or blank value gives null, not an empty list. A stored "[]" gives an empty
        // list, and malformed JSON makes Deserialize throw JsonException.
        if (string.IsNullOrWhiteSpace(value))
        {
            return null;
        }

        return JsonSerializer.Deserialize<List<T>>(value);
    }

    public static void SetCollection<T>(int widgetId, string key, IEnumerable<T> collection)
    {
        Preferences.Set(key, JsonSerializer.Serialize(collection), widgetId.ToString());
    }

    public static string GetStringValue(int widgetId, string key, string? defaultValue = "")
    {
        return Preferences.Get(key, defaultValue, widgetId.ToString())!;
    }

    public static void SetValue(int widgetId, string key, string value)
    {
        Preferences.Set(key, value, widgetId.ToString());
    }

    public static bool GetBoolValue(int widgetId, string key, bool defaultValue = false)
    {
        return Preferences.Get(key, defaultValue, widgetId.ToString());
    }

    public static void SetValue(int widgetId, string key, bool value)
    {
        Preferences.Set(key, value, widgetId.ToString());
    }

    public static int GetIntValue(int widgetId, string key, int defaultValue = 0)
    {
        return Preferences.Get(key, defaultValue, widgetId.ToString());
    }

    public static void SetValue(int widgetId, string key, int value)
    {
        Preferences.Set(key, value, widgetId.ToString());
    }

    public static int? GetNullableIntValue(int widgetId, string key, int? defaultValue = null)
    {
        // The presence check tells an absent key apart from a stored 0. An absent key returns
        // defaultValue, and a stored 5 returns 5; the 0 passed to Get is never used, because the
        // key exists.
        return Preferences.ContainsKey(key, widgetId.ToString()) ? Preferences.Get(key, defaultValue ?? 0, widgetId.ToString()) : defaultValue;
    }

    public static void SetValue(int widgetId, string key, int? value)
    {
        // Null removes the key, so GetNullableIntValue later reports it as absent rather than as
        // 0.
        if (!value.HasValue)
        {
            Preferences.Remove(key, widgetId.ToString());
            return;
        }

        Preferences.Set(key, value.Value, widgetId.ToString());
    }
}
