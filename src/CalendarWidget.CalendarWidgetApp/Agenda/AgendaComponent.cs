/*
 * Builds and drives the agenda part of an Android home-screen widget for receiver type T and one
 * widget id. The host provider first calls BuildRemoteViews to get the agenda layout. That call
 * also re-arms a midnight alarm and an alarm at the next event start or end. The provider then
 * calls BindEventsService to attach the list service and the item click template. When a broadcast
 * arrives, ProcessIntent sorts it: refresh actions and this component's own alarms return true so
 * the caller rebuilds, while the open-event, configuration and access actions start an activity
 * and return false.
 */
using System;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Appwidget;
using Android.Content;
using Android.Net;
using Android.Provider;
using Android.Views;
using Android.Widget;
using CalendarWidget.CalendarWidgetApp.Alarm;
using CalendarWidget.CalendarWidgetApp.Calendar;
using CalendarWidget.CalendarWidgetApp.Intents;
using CalendarWidget.CalendarWidgetApp.Widget;
using CalendarWidget.Logging.Abstractions;

namespace CalendarWidget.CalendarWidgetApp.Agenda
{
    /// <summary>
    /// The type parameter picks the receiver that every pending intent and alarm is addressed to.
    /// It also prefixes each action key, so two receivers that use this component don't share keys.
    /// </summary>
    public class AgendaComponent<T> where T : BroadcastReceiver
    {
        private readonly Type _broadcastReceiverType;
        private readonly ILogger<T> _logger;
        private readonly int _appWidgetId;
        /// <summary>
        /// Loaded once in the constructor for this widget id. Permissions, widget type, style and
        /// selected calendars all come from it.
        /// </summary>
        private readonly WidgetConfiguration _widgetConfiguration;
        private readonly AgendaComponentConfiguration _agendaComponentConfiguration;
        /// <summary>
        /// Optional sink for progress messages. AgendaWidget points it at its own tracing.
        /// </summary>
        public Action<string>? TracingEvent { get; set; }

        /// <summary>
        /// The keys are computed on each access through GetKey, so they always carry the receiver
        /// type's full name. ProcessIntent compares incoming actions against these same strings.
        /// </summary>
        private string MidnightAlarmKey => GetKey(nameof(MidnightAlarmKey));
        private string NextEventToggleAlarmKey => GetKey(nameof(NextEventToggleAlarmKey));
        private string OpenEventAction => GetKey(nameof(OpenEventAction));
        private string RequestAccessAction => GetKey(nameof(RequestAccessAction));
        private string ConfigurationAction => GetKey(nameof(ConfigurationAction));

        public AgendaComponent(ILogger<T> logger, int appWidgetId)
        {
            _broadcastReceiverType = typeof(T);
            _logger = logger;

            _appWidgetId = appWidgetId;
            _widgetConfiguration = new WidgetConfiguration(_appWidgetId);

            _agendaComponentConfiguration = _widgetConfiguration.AgendaComponent;
        }

        /// <summary>
        /// Steps run in a fixed order: inflate the agenda layout, re-arm both alarms, then wire the
        /// click targets. Cancellation is checked between steps, so a cancelled token can stop the
        /// build after the alarms are already set. The events list is not bound here; the caller
        /// does that later through BindEventsService.
        /// </summary>
        public RemoteViews BuildRemoteViews(Context context, CancellationToken token)
        {
            var widgetView = new RemoteViews(context.PackageName, Resource.Layout.component_agenda);
            token.ThrowIfCancellationRequested();

            ScheduleMidnightAlarm(context);
            ScheduleNextEventToggleAlarm(context);
            token.ThrowIfCancellationRequested();

            RegisterClicks(context, widgetView);
            return widgetView;
        }

        /// <summary>
        /// With permissions missing, the no-access overlay stays visible and a tap sends
        /// RequestAccessAction. Otherwise the overlay is hidden. The configuration button shows
        /// only when the widget type has no calendar. In that case it takes the style's default
        /// text color, and a tap sends ConfigurationAction.
        /// </summary>
        private void RegisterClicks(Context context, RemoteViews widgetView)
        {
            TracingEvent?.Invoke($"Starting {nameof(RegisterClicks)}");
            if (_widgetConfiguration.GetMissingPermissions().Any())
            {
                var requestAccessPendingIntent = Creation.CreatePendingIntent(
                    context,
                    _broadcastReceiverType,
                    RequestAccessAction,
                    _appWidgetId,
                    null,
                    PendingIntentFlags.Immutable);

                widgetView.SetOnClickPendingIntent(Resource.Id.ViewNoAccessLayout, requestAccessPendingIntent);
            }
            else
            {
                widgetView.SetViewVisibility(Resource.Id.ViewNoAccessLayout, ViewStates.Gone);
            }

            if (_widgetConfiguration.WidgetType.HasCalendar())
            {
                widgetView.SetViewVisibility(Resource.Id.ConfigurationButton, ViewStates.Gone);
            }
            else
            {
                widgetView.SetInt(Resource.Id.ConfigurationButton, "setTextColor", _widgetConfiguration.WidgetStyle.DefaultTextColor);

                var configurationPendingIntent = Creation.CreatePendingIntent(
                    context,
                    _broadcastReceiverType,
                    ConfigurationAction,
                    _appWidgetId,
                    null,
                    PendingIntentFlags.Immutable
                );
                widgetView.SetOnClickPendingIntent(Resource.Id.ConfigurationButton, configurationPendingIntent);
            }
        }
        
        /// <summary>
        /// The intent tells AgendaService which widget and which date and calendar filter to load.
        /// </summary>
        public void BindEventsService(Context context, RemoteViews widgetView)
        {
            TracingEvent?.Invoke($"Starting {nameof(BindEventsService)}");

            _logger.LogInfo($"Building Events view in Widget Id {_appWidgetId}");

            var intent = new Intent(context, typeof(AgendaService));
            intent.SetPackage(context.PackageName);

            intent.PutExtra(AppWidgetManager.ExtraAppwidgetId, _appWidgetId);
            // The millisecond timestamp changes on each call. The intent's URI form is later used
            // as its data, so every bind produces a different URI. Android compares data but not
            // extras when it matches adapter intents, so a new URI prevents reuse of a cached
            // adapter with an old filter.
            intent.PutExtra("random", DateTimeOffset.Now.ToUnixTimeMilliseconds());

            var filter = GetCalendarEventFilter();
            intent.PutExtra(IntentExtraKeys.Filter, filter);

            // The template must be mutable because list items fill in event id and times.
            // ProcessIntent reads those extras for OpenEventAction.
            var pendingIntent = Creation.CreatePendingIntent(context, _broadcastReceiverType, OpenEventAction, _appWidgetId, null, PendingIntentFlags.Mutable);

            widgetView.SetPendingIntentTemplate(Resource.Id.EventsListView, pendingIntent);
            _logger.LogInfo(intent.ToUri(IntentUriType.AndroidAppScheme));
            // Data is set from the intent's own URI, which includes the extras above. This must
            // happen before SetRemoteAdapter.
            intent.SetData(Android.Net.Uri.Parse(intent.ToUri(IntentUriType.AndroidAppScheme)));

#pragma warning disable CA1422
            widgetView.SetRemoteAdapter(Resource.Id.EventsListView, intent);
#pragma warning restore CA1422
        }

        /// <summary>
        /// When the displayed month is the current one, the window starts now and ends
        /// DaysToShowInAgenda plus one day later. With 90 days from 10:00 on March 1, it ends at
        /// 10:00 on May 31. For any other month, the window covers the whole month. Displaying July
        /// gives July 1 00:00 up to August 1 00:00, using the stored month's offset.
        /// </summary>
        private CalendarEventFilter GetCalendarEventFilter()
        {
            var filter = new CalendarEventFilter
            {
                AppWidgetId = _appWidgetId,
                SelectedCalendars = _widgetConfiguration.SelectedCalendars
            };

            // If no month is stored, the default is now, so the window follows the current-month
            // branch.
            var selectedMonth = WidgetDataManager.GetDateTimeOffsetValue(_appWidgetId, DataManagerKeys.CalendarDisplayMonth, DateTimeOffset.Now);
            var today = DateTimeOffset.Now;

            var isCurrentMonth = selectedMonth.Year == today.Year && selectedMonth.Month == today.Month;
            if (isCurrentMonth)
            {
                filter.StartDate = today;
                filter.EndDate = today.AddDays(_agendaComponentConfiguration.DaysToShowInAgenda).AddDays(1);
            }
            else
            {
                filter.StartDate = new DateTimeOffset(selectedMonth.Year, selectedMonth.Month, 1, 0, 0, 0, selectedMonth.Offset);

                var firstDateOfNextMonth = filter.StartDate.AddMonths(1);
                filter.EndDate = new DateTimeOffset(firstDateOfNextMonth.Year, firstDateOfNextMonth.Month, 1, 0, 0, 0, firstDateOfNextMonth.Offset);
            }

            return filter;
        }

        /// <summary>
        /// Fires at 00:00:01 of the next day in the current offset. A build at 14:20 schedules
        /// 00:00:01 tomorrow, and each rebuild sets the alarm again.
        /// </summary>
        private void ScheduleMidnightAlarm(Context context)
        {
            var now = DateTimeOffset.Now;
            var midnight = new DateTimeOffset(now.Year, now.Month, now.Day, 0, 0, 1, now.Offset)
                .AddDays(1);

            AlarmService.SetAlarm<T>(context, _logger, _broadcastReceiverType, midnight, MidnightAlarmKey, _appWidgetId);
        }

        /// <summary>
        /// When the selected calendars return no upcoming start or end time, no toggle alarm is
        /// set.
        /// </summary>
        private void ScheduleNextEventToggleAlarm(Context context)
        {
            var nextEventDate = CalendarService.GetNextStartOrEndEventDate<T>(context, _logger, _widgetConfiguration.SelectedCalendars);
            if (!nextEventDate.HasValue)
            {
                return;
            }

            _logger.LogInfo($"NextEventToggleAlarm at {nextEventDate.Value:O}");
            AlarmService.SetAlarm<T>(context, _logger, _broadcastReceiverType, nextEventDate.Value, NextEventToggleAlarmKey, _appWidgetId);
        }

        /// <summary>
        /// The midnight and next-event alarm keys, and several system or package broadcasts, count
        /// as refresh actions. For these, only true is returned and the caller rebuilds the widget.
        /// The three click actions are handled here and return false. Any other action is ignored
        /// and also returns false.
        /// </summary>
        public bool ProcessIntent(Context context, Intent intent)
        {
            var action = intent.Action;
            var shouldUpdateWidgets = false;
            var knownUpdateActions = new[]
            {
                MidnightAlarmKey,
                NextEventToggleAlarmKey,
                AppWidgetManager.ActionAppwidgetOptionsChanged,
                AppWidgetManager.ActionAppwidgetUpdate,
                Intent.ActionProviderChanged,
                Intent.ActionDateChanged,
                Intent.ActionTimeChanged,
                Intent.ActionPackageChanged,
                Intent.ActionPackageReplaced,
                Intent.ActionPackageRestarted,
                Intent.ActionMyPackageReplaced
            };

            if (knownUpdateActions.Contains(action))
            {
                shouldUpdateWidgets = true;
            }
            else if (action == OpenEventAction)
            {
                // Missing extras read as 0.
                OpenCalendarEvent(context,
                    intent.GetLongExtra(IntentExtraKeys.EventId, 0),
                    intent.GetLongExtra(CalendarContract.ExtraEventBeginTime, 0),
                    intent.GetLongExtra(CalendarContract.ExtraEventEndTime, 0));
            }
            else if (action == ConfigurationAction)
            {
                ShowConfiguration(context);
            }
            else if (action == RequestAccessAction)
            {
                RequestPermissions(context);
            }

            return shouldUpdateWidgets;
        }

        /// <summary>
        /// Opens the event in the calendar app through the Events content URI with the event's id,
        /// passing its begin and end times. If no activity can handle the view intent, a warning is
        /// logged and a long toast is shown instead.
        /// </summary>
        private void OpenCalendarEvent(Context context, long eventId, long beginTime, long endTime)
        {
            try
            {
                var uri = ContentUris.WithAppendedId(CalendarContract.Events.ContentUri, eventId);
                var intent = new Intent(Intent.ActionView)
                    .SetData(uri);

                intent.PutExtra(CalendarContract.ExtraEventBeginTime, beginTime);
                intent.PutExtra(CalendarContract.ExtraEventEndTime, endTime);

                // NewTask is required because the start comes from a receiver context, not from an
                // activity.
                intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);
                context.StartActivity(intent);
            }
            catch (ActivityNotFoundException e)
            {
                _logger.LogWarning(e.Message, e, true);
                Toast.MakeText(context, context.Resources?.GetString(Resource.String.ViewCalendars_Not_Found_Error), ToastLength.Long)?.Show();
            }
        }

        private void ShowConfiguration(Context context)
        {
            // The flag is set before the activity starts, in the widget's stored configuration.
            _widgetConfiguration.ShouldShowConfiguration = true;

            using var intent = new Intent(context, typeof(WidgetConfigurationActivity));

            intent.PutExtra(IntentExtraKeys.AppWidgetId, _appWidgetId);

            var broadcastReceiverType = typeof(T);
            // Passes the receiver's full type name and assembly name along with the widget id.
            intent.PutExtra(IntentExtraKeys.AppWidgetClassName, broadcastReceiverType.FullName);
            intent.PutExtra(IntentExtraKeys.AppWidgetAssembly, broadcastReceiverType.Assembly.FullName);

            intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);

            context.StartActivity(intent);
        }

        private void RequestPermissions(Context context)
        {
            _logger.LogInfo("Requesting permissions");

            // Only the permissions still missing at this moment are requested.
            using var intent = ApplicationPermissions.RequestAccessActivity.CreateIntent(
                context,
                _widgetConfiguration.GetMissingPermissions().ToArray(),
                _appWidgetId);

            intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);
            context.StartActivity(intent);
        }

        private string GetKey(string key)
        {
            // nameof on the generic type gives "AgendaComponent" with no type arguments. A result
            // looks like "<receiver full name>.AgendaComponent.MidnightAlarmKey".
            return $"{_broadcastReceiverType.FullName}.{nameof(AgendaComponent<T>)}.{key}";
        }
    }
}
