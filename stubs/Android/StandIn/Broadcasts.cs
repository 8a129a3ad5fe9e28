// Stand-in host: delivers broadcasts to the app's receivers: an explicit component, or every
// receiver whose [IntentFilter] matches the action and data (as the manifest's filters do).
using System;
using System.Linq;
using Android.App;
using Android.Appwidget;
using Android.Content;

namespace Android.StandIn
{
    public static partial class Host
    {
        /// <summary>
        /// Sends a system broadcast (e.g. Intent.ActionDateChanged, ActionBootCompleted). With a widget
        /// id the intent carries it in appWidgetIds, and widget actions go to that widget's provider.
        /// PROVIDER_CHANGED carries the calendar provider's URI, as the provider sends it.
        /// </summary>
        public static void SendSystemBroadcast(string action, int? widgetId = null)
        {
            var intent = action.StartsWith("android.appwidget.action.") && widgetId is { } id && FindWidget(id) is { } widget
                ? WidgetIntent(action, widget)
                : new Intent(action);
            if (action == Intent.ActionProviderChanged) intent.SetData(Provider.CalendarContract.ContentUri);
            if (widgetId != null) intent.PutExtra(AppWidgetManager.ExtraAppwidgetIds, new[] { widgetId.Value });
            SendBroadcast(intent);
            RunUntilIdle();
        }

        internal static void SendBroadcast(Intent intent)
        {
            var receivers = intent.Component != null
                ? new[] { FindComponentType(intent.Component.ClassName) }.OfType<Type>()
                : AppTypes().Where(t => typeof(BroadcastReceiver).IsAssignableFrom(t) && Matches(t, intent)).ToArray();
            foreach (var type in receivers)
            {
                var copy = new Intent(intent);
                Post(() => ((BroadcastReceiver)Activator.CreateInstance(type, true)!).OnReceive(Application.Context, copy));
            }
        }

        /// <summary>Whether one of the type's [IntentFilter]s takes the intent: its action, and its data scheme/host (none without data).</summary>
        private static bool Matches(Type type, Intent intent) =>
            type.GetCustomAttributes(typeof(IntentFilterAttribute), false).OfType<IntentFilterAttribute>().Any(f =>
                f.Actions.Contains(intent.Action)
                && (f.DataScheme == null
                    ? intent.Data == null
                    : f.DataScheme == intent.Data?.Scheme && (f.DataHost == null || f.DataHost == intent.Data.Host)));
    }
}
