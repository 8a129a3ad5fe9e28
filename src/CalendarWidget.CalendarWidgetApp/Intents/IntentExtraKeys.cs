/*
 * Names intent extra keys. Most are the property name appended to one fixed prefix, and the string
 * is built again on each read.
 */
namespace CalendarWidget.CalendarWidgetApp.Intents
{
    public static class IntentExtraKeys
    {
        public static string Date => GetKey(nameof(Date));
        /// <summary>
        /// This key is bare, with no prefix, and ThemesActivity reads the widget id under it.
        /// </summary>
        public static string AppWidgetId => "appWidgetId";
        public static string AppWidgetClassName => GetKey(nameof(AppWidgetClassName));
        public static string AppWidgetAssembly => GetKey(nameof(AppWidgetAssembly));
        public static string EventId => GetKey(nameof(EventId));
        public static string Filter => GetKey(nameof(Filter));
        public static string Permissions => GetKey(nameof(Permissions));

        private static string GetKey(string key)
        {
            return $"com.belmevo.calendarwidgetapp.IntentExtraKeys.{key}";
        }
    }
}
