/*
 * Supplies the rows of a widget's agenda list. The factory reads the widget id and the event
 * filter from its intent once. It loads the matching events from CalendarService on creation and
 * again on every data-set change, and builds one RemoteViews row per event when asked. The list
 * host calls OnCreate or OnDataSetChanged before it reads Count or calls GetViewAt, so _events is
 * filled before any position is used; OnDestroy empties it. Each row reads the widget's
 * configuration afresh, so a style change shows at the next refresh without a new factory.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Appwidget;
using Android.Content;
using Android.Provider;
using Android.Widget;
using CalendarWidget.ApplicationManager;
using CalendarWidget.CalendarWidgetApp.Calendar;
using CalendarWidget.CalendarWidgetApp.Intents;
using CalendarWidget.CalendarWidgetApp.Localization;
using CalendarWidget.CalendarWidgetApp.Widget;
using CalendarWidget.Logging.Abstractions;
using Microsoft.Extensions.DependencyInjection;

namespace CalendarWidget.CalendarWidgetApp.Agenda
{
    /// <summary>
    /// The agenda list's rows: one per event in the filter that AgendaComponent put into the
    /// service intent. Each row's fill-in intent carries the event id, begin and end, which the
    /// list's pending intent template hands back to AgendaComponent.
    /// </summary>
    internal class AgendaViewFactory : Java.Lang.Object, RemoteViewsService.IRemoteViewsFactory
    {
        private readonly Context _context;
        private readonly int _appWidgetId;
        private readonly CalendarEventFilter _filter;
        private readonly ILogger<AgendaViewFactory> _logger;
        private List<CalendarEventModel> _events = new();

        public AgendaViewFactory(Context context, Intent intent)
        {
            _context = context;
            // A missing id falls back to InvalidAppwidgetId instead of throwing, and that id then
            // reaches WidgetConfiguration and the log line.
            _appWidgetId = intent.GetIntExtra(AppWidgetManager.ExtraAppwidgetId, AppWidgetManager.InvalidAppwidgetId);
            // The filter is read only here, so each refresh through OnDataSetChanged reuses the
            // same filter.
            _filter = intent.GetExtra<CalendarEventFilter>(IntentExtraKeys.Filter);
            _logger = ApplicationConstants.ServiceProvider.GetRequiredService<ILogger<AgendaViewFactory>>();
        }

        public int Count => _events.Count;

        /// <summary>
        /// The ids are the InstanceId values from GetItemId, so each loaded event must have a
        /// distinct instance id for rows to keep their identity across refreshes.
        /// </summary>
        public bool HasStableIds => true;

        /// <summary>
        /// Null keeps the system's default loading view.
        /// </summary>
        public RemoteViews LoadingView => null;

        /// <summary>
        /// Every row uses the one agenda_event_row layout.
        /// </summary>
        public int ViewTypeCount => 1;

        public long GetItemId(int position)
        {
            // The position indexes the list from the last LoadEvents, so an index outside it
            // throws.
            return _events[position].InstanceId;
        }

        public RemoteViews GetViewAt(int position)
        {
            var calendarEvent = _events[position];
            var widgetConfiguration = new WidgetConfiguration(_appWidgetId);
            var agendaConfiguration = widgetConfiguration.AgendaComponent;
            var culture = Cultures.CurrentUiCulture;

            // Event dates are read in UTC; all-day ones were already shifted so that local time
            // shows their own date.
            var start = calendarEvent.EventStartDate.ToLocalTime();
            var end = calendarEvent.EventEndDate.ToLocalTime();
            var timePattern = agendaConfiguration.GetTimePattern();
            // With a time pattern of HH:mm, an event from 09:00 to 10:30 shows "09:00 - 10:30"; an
            // all-day event leaves the time empty, so only its date shows.
            var time = calendarEvent.IsAllDay ? "" : $"{start.ToString(timePattern, culture)} - {end.ToString(timePattern, culture)}";

            // The row takes either the event's calendar colour or the widget's default text
            // colour, and the date, time and title views below all get the same one.
            var textColor = agendaConfiguration.InheritTextColorFromCalendar
                ? calendarEvent.DisplayColor
                : widgetConfiguration.WidgetStyle.DefaultTextColor;

            var row = new RemoteViews(_context.PackageName, Resource.Layout.agenda_event_row);
            row.SetTextViewText(Resource.Id.AgendaEventDate, start.ToString(agendaConfiguration.GetDatePattern(), culture));
            row.SetTextViewText(Resource.Id.AgendaEventTime, time);
            row.SetTextViewText(Resource.Id.AgendaEventTitle, calendarEvent.Title ?? "");
            foreach (var viewId in new[] { Resource.Id.AgendaEventDate, Resource.Id.AgendaEventTime, Resource.Id.AgendaEventTitle })
            {
                // RemoteViews calls the named method on each TextView, so the string must match
                // TextView's setTextColor method exactly.
                row.SetInt(viewId, "setTextColor", textColor);
            }

            var fillInIntent = new Intent();
            fillInIntent.PutExtra(IntentExtraKeys.EventId, calendarEvent.EventId);
            fillInIntent.PutExtra(CalendarContract.ExtraEventBeginTime, calendarEvent.EventStartDateLong);
            fillInIntent.PutExtra(CalendarContract.ExtraEventEndTime, calendarEvent.EventEndDateLong);
            // When the row is tapped, this fill-in intent is merged into the list's pending intent
            // template, so these extras are what tell the handler which event was tapped.
            row.SetOnClickFillInIntent(Resource.Id.AgendaEventRow, fillInIntent);

            return row;
        }

        public void OnCreate()
        {
            LoadEvents();
        }

        public void OnDataSetChanged()
        {
            LoadEvents();
        }

        public void OnDestroy()
        {
            _events.Clear();
        }

        private void LoadEvents()
        {
            // The events are copied into a new list, so Count and every position stay fixed until
            // the next load.
            _events = CalendarService.GetCalendarEvents(_context, _logger, _filter).ToList();
            _logger.LogInfo($"Agenda of widget {_appWidgetId} has {_events.Count} events");
        }
    }
}
