using System;
using Android.App;
using Android.Content;
using Android.Widget;
using CalendarWidget.CalendarWidgetApp.Intents;
using CalendarWidget.Logging.Abstractions;

namespace CalendarWidget.CalendarWidgetApp.Alarm
{
    /// <summary>
    /// Schedules and cancels widget broadcasts through AlarmManager. Each alarm targets the
    /// receiver type passed in and carries the widget id as an extra.
    /// </summary>
    internal static class AlarmService
    {
        public static void SetAlarm<T>(Context context, ILogger<T> logger, Type receiverType, DateTimeOffset time, string action, int appWidgetId)
        {
            // Without an AlarmManager nothing is scheduled. The user sees a toast and the call
            // returns.
            if (context.GetSystemService(Context.AlarmService) is not AlarmManager alarmManager)
            {
                var noAlarmManagerMessage = "AlarmManager is not resolved";
                logger.LogError(noAlarmManagerMessage);
                Toast.MakeText(context, noAlarmManagerMessage, ToastLength.Long)?.Show();
                return;
            }

            var intent = new Intent(context, receiverType);
            intent.SetAction(action);
            intent.PutExtra(IntentExtraKeys.AppWidgetId, appWidgetId);
            // The widget id is the request code, so each widget gets its own alarm. Extras are not
            // part of PendingIntent matching, so a shared code would keep only one widget's alarm.
            var pendingIntent = PendingIntent.GetBroadcast(context, appWidgetId, intent, PendingIntentFlags.Immutable);
            logger.LogInfo($"Setting Alarm to {time:O} for action {action} for widget {appWidgetId}");
            alarmManager.Set(AlarmType.RtcWakeup, time.ToUnixTimeMilliseconds(), pendingIntent);
        }

        public static void SetRepeatingAlarm<T>(Context context, ILogger<T> logger, Type receiverType, DateTimeOffset startAt, TimeSpan interval, string action, int appWidgetId)
        {
            if (context.GetSystemService(Context.AlarmService) is not AlarmManager alarmManager)
            {
                var noAlarmManagerMessage = "AlarmManager is not resolved";
                logger.LogError(noAlarmManagerMessage);
                Toast.MakeText(context, noAlarmManagerMessage, ToastLength.Long)?.Show();
                return;
            }

            var intent = new Intent(context, receiverType);
            intent.SetAction(action);
            intent.PutExtra(IntentExtraKeys.AppWidgetId, appWidgetId);
            var pendingIntent = PendingIntent.GetBroadcast(context, appWidgetId, intent, PendingIntentFlags.Immutable);
            logger.LogInfo($"Setting Repeating Alarm starting at {startAt:O} repeating every {interval} for action {action} for widget {appWidgetId}");
            // The interval is cast to int milliseconds, so it must stay below int.MaxValue ms,
            // about 24.8 days.
            alarmManager.SetRepeating(AlarmType.RtcWakeup, startAt.ToUnixTimeMilliseconds(), (int)interval.TotalMilliseconds, pendingIntent);
        }

        public static void CancelAlarm<T>(Context context, ILogger<T> logger, Type receiverType, string action, int appWidgetId)
        {
            if (context.GetSystemService(Context.AlarmService) is not AlarmManager alarmManager) return;
            var intent = new Intent(context, receiverType);
            intent.SetAction(action);
            // No widget id extra is needed here because the alarm is matched by receiver type and
            // action, with the widget id as request code.
            var pendingIntent = PendingIntent.GetBroadcast(context, appWidgetId, intent, PendingIntentFlags.Immutable);
            logger.LogInfo($"Cancelling Alarm for action {action} for widget {appWidgetId}");
            alarmManager.Cancel(pendingIntent);
        }
    }
}
