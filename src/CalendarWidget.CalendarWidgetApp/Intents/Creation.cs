/*
 * Builds explicit broadcast intents for a given receiver type and wraps them in broadcast pending
 * intents keyed by widget id. The first CreatePendingIntent overload calls CreateIntent and then
 * the Intent-taking overload, so callers can pass either the parts or a prepared intent. Pending
 * intents are immutable unless the caller passes other flags.
 */
using Android.App;
using Android.Appwidget;
using Android.Content;
using Android.OS;

namespace CalendarWidget.CalendarWidgetApp.Intents
{
    public static class Creation
    {
        public static PendingIntent CreatePendingIntent(
            this Context context,
            System.Type broadcastReceiverType,
            string action,
            int appWidgetId,
            Bundle extras = null,
            PendingIntentFlags pendingIntentFlags = PendingIntentFlags.Immutable)
        {
            // The widget id goes both into the intent's extras and, through the second overload,
            // into the request code.
            var intent = CreateIntent(context, broadcastReceiverType, action, appWidgetId, extras);
            return CreatePendingIntent(context, intent, appWidgetId, pendingIntentFlags);
        }

        public static PendingIntent CreatePendingIntent(
            this Context context,
            Intent intent,
            int appWidgetId,
            PendingIntentFlags pendingIntentFlags = PendingIntentFlags.Immutable)
        {
            // The widget id serves as the request code. Pending intents that differ only in extras
            // would otherwise match and share one, so each widget gets its own.
            return PendingIntent.GetBroadcast(
                context, appWidgetId,
                intent,
                pendingIntentFlags
            );
        }

        public static Intent CreateIntent(
            this Context context,
            System.Type broadcastReceiverType,
            string action,
            int? appWidgetId = null,
            Bundle extras = null)
        {
            var intent = new Intent(context, broadcastReceiverType);
            intent.SetAction(action);
            if (appWidgetId.HasValue)
            {
                // The id is wrapped in a one-element array because the widget-ids extra holds an
                // int array.
                var appWidgetIds = new []{appWidgetId.Value};

                intent.PutExtra(AppWidgetManager.ExtraAppwidgetIds, appWidgetIds);
            }

            if (extras is not null)
            {
                // Extras are added after the id, so a bundle that carries the same key replaces
                // it.
                intent.PutExtras(extras);
            }
            
            return intent;
        }
    }
}
