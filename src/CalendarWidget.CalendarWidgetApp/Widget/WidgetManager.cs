/*
 * Asks the launcher to pin a new widget, either fresh or as a replacement for an existing one, and
 * handles the launcher's callback. Both paths send a WidgetAdded broadcast to the nested receiver
 * through a PendingIntent. For an upgrade the intent also carries the old id and the old
 * configuration as JSON. When the callback arrives with the new widget id, the receiver copies
 * that configuration onto the new widget, sends it an options update and deletes the old id. A
 * plain add carries no configuration, so the receiver only shows a toast.
 */
using System;
using Android.Appwidget;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using CalendarWidget.CalendarWidgetApp.BroadcastReceivers;
using CalendarWidget.CalendarWidgetApp.Utils;
using Newtonsoft.Json;

namespace CalendarWidget.CalendarWidgetApp.Widget
{
    internal class WidgetManager
    {
        public static void AddWidget<T>(Context context) where T : BroadcastReceiver
        {
            var intent = new Intent(context, typeof(WidgetManagerBroadcastReceiver));
            intent.SetAction(WidgetManagerBroadcastReceiver.Actions.WidgetAdded);
            // This intent has no configuration extra, so the receiver only shows its toast for it.
            var pendingIntent =
                PendingIntent.GetBroadcast(context, intent.GetHashCode(), intent, PendingIntentFlags.Immutable);
            var appWidgetManager = AppWidgetManager.GetInstance(context);
            // A launcher that cannot pin widgets gets a failure toast instead of a request.
            if (!appWidgetManager.IsRequestPinAppWidgetSupported)
            {
                Toast.MakeText(context, context.Resources.GetString(Resource.String.widget_add_failed), ToastLength.Long)?.Show();
                return;
            }
            // Pins a widget of provider type T with no extras bundle.
            appWidgetManager.RequestPinAppWidget(context.GetComponentName(typeof(T)), null, pendingIntent);
        }

        public static void UpgradeWidget(Context context, Type newType, int currentAppWidgetId)
        {
            var appWidgetManager = AppWidgetManager.GetInstance(context);
            // Unlike AddWidget, an unsupported launcher here returns silently and the old widget
            // stays in place.
            if (appWidgetManager == null || !appWidgetManager.IsRequestPinAppWidgetSupported) return;
            var intent = new Intent(context, typeof(WidgetManagerBroadcastReceiver));
            intent.SetAction(WidgetManagerBroadcastReceiver.Actions.WidgetAdded);
            // The old widget's configuration is serialized here, so the settings travel to the new
            // widget; the old id is deleted by the receiver once the new widget is placed.
            intent.PutExtra(WidgetManagerBroadcastReceiver.Extras.Configuration, JsonConvert.SerializeObject(new WidgetConfiguration(currentAppWidgetId)));
            intent.PutExtra(WidgetManagerBroadcastReceiver.Extras.OldId, currentAppWidgetId);
            // Mutable, so the launcher can add the new widget's id to the callback.
            var pendingIntent =
                PendingIntent.GetBroadcast(context, intent.GetHashCode(), intent, PendingIntentFlags.Mutable);
            appWidgetManager.RequestPinAppWidget(context.GetComponentName(newType), null, pendingIntent);
        }

        [BroadcastReceiver(Enabled = true, Exported = false)]
        public class WidgetManagerBroadcastReceiver : BaseBroadcastReceiver<WidgetManagerBroadcastReceiver>
        {
            public static class Actions
            {
                public const string WidgetAdded = "WidgetAdded";
            }

            public static class Extras
            {
                /// <summary>The launcher puts the new widget's id under this key in the callback.</summary>
                public const string Id = AppWidgetManager.ExtraAppwidgetId;
                public const string OldId = "OldId";
                public const string Configuration = "Configuration";
            }

            public override void OnReceive(Context context, Intent intent)
            {
                switch (intent.Action)
                {
                    case Actions.WidgetAdded:
                        {
                            Toast.MakeText(context, context.Resources.GetString(Resource.String.widget_update_scheduled), ToastLength.Long)?.Show();
                            var configuration = intent.Extras?.GetString(Extras.Configuration);
                            // GetInt gives 0 for a missing key; the value is null only when the
                            // intent has no extras at all.
                            var appWidgetId = intent.Extras?.GetInt(Extras.Id);
                            // Only the upgrade path passes this check, because AddWidget sends no
                            // configuration.
                            if (!string.IsNullOrEmpty(configuration) && appWidgetId != null)
                            {
                                var widgetConfiguration = new WidgetConfiguration(appWidgetId.Value);
                                // The old widget's settings are written onto the new id;
                                // properties absent from the JSON keep the new widget's values.
                                JsonConvert.PopulateObject(configuration, widgetConfiguration);
                                var bundle = new Bundle();
                                AppWidgetManager.GetInstance(context)?.UpdateAppWidgetOptions(appWidgetId.Value, bundle);
                                // The old id is deleted last, after its settings are on the new
                                // widget; a missing OldId extra reads as 0.
                                new AppWidgetHost(context, default).DeleteAppWidgetId(intent.Extras!.GetInt(Extras.OldId));
                            }
                            break;
                        }
                }
            }
        }
    }
}
