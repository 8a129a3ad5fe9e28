using System.Globalization;

namespace CalendarWidget.CalendarWidgetApp.Localization;

internal static class Cultures
{
    /// <summary>
    /// The culture of the user interface language, read on every access so a language change shows
    /// at once.
    /// </summary>
    public static CultureInfo CurrentUiCulture => CultureInfo.CurrentUICulture;
}
