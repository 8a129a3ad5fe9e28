/*
 * Collects the ids of every placed widget of this app. It finds each AppWidgetProvider subclass in
 * the app's assembly through reflection and asks AppWidgetManager for the ids under that
 * provider's component name. The result is never null; it is empty when no manager is available.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Appwidget;
using Android.Content;
using CalendarWidget.CalendarWidgetApp.Utils;
using JetBrains.Annotations;

namespace CalendarWidget.CalendarWidgetApp.Widget
{
    internal class AppWidgetService
    {
        [NotNull]
        public static IReadOnlyCollection<int> GetAppWidgetIds(Context context)
        {
            var appWidgetIds = new List<int>();
            var appWidgetManager = AppWidgetManager.GetInstance(context);
            if (appWidgetManager == null) return appWidgetIds;
            var allWidgetTypes = FindDerivedTypes(typeof(AppWidgetProvider));
            if (allWidgetTypes == null) return appWidgetIds;
            foreach (var widgetType in allWidgetTypes)
            {
                var widgetIds = appWidgetManager.GetAppWidgetIds(context.GetComponentName(widgetType));
                // A null id array for a provider is skipped rather than added.
                if (widgetIds != null) appWidgetIds.AddRange(widgetIds);
            }
            return appWidgetIds;
        }

        //https://stackoverflow.com/questions/4447086/c-sharp-list-all-classes-that-derive-from-a-class
        private static IReadOnlyCollection<Type> FindDerivedTypes(Type baseType)
        {
            // Matches any type in this assembly assignable to the base type, abstract ones
            // included.
            return typeof(AppWidgetService).Assembly.GetTypes().Where(baseType.IsAssignableFrom).ToList();
        }
    }
}
