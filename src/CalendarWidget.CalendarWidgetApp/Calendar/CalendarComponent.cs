/*
 * Builds the month-calendar part of a widget as RemoteViews and handles the broadcasts that drive
 * it. A widget provider creates a component per widget id, calls BuildRemoteViews to render the
 * header, click targets, day grid and optional sun grid, and passes each received intent to
 * ProcessIntent, whose true result tells the caller to re-render. The only navigation state is the
 * displayed month, stored in WidgetDataManager under the widget id, so an instance holds no state
 * of its own and can be recreated per call. Action names and alarm keys are prefixed with the
 * receiver type name, so each widget type gets its own keys.
 */
#nullable enable

using Android.App;
using Android.Appwidget;
using Android.Content;
using Android.OS;
using Android.Provider;
using Android.Views;
using Android.Widget;
using CalendarWidget.CalendarWidgetApp.Alarm;
using CalendarWidget.CalendarWidgetApp.ApplicationPermissions;
using CalendarWidget.CalendarWidgetApp.Intents;
using CalendarWidget.CalendarWidgetApp.Localization;
using CalendarWidget.CalendarWidgetApp.Location;
using CalendarWidget.CalendarWidgetApp.Utils;
using CalendarWidget.CalendarWidgetApp.Widget;
using CalendarWidget.Logging.Abstractions;
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using Color = Android.Graphics.Color;

namespace CalendarWidget.CalendarWidgetApp.Calendar;

/// <summary>
/// Provides multiple methods that can be used to generate the remote views for the calendar component.
/// </summary>
/// <typeparam name="T">The type of the broadcast receiver.</typeparam>
public class CalendarComponent<T> where T : BroadcastReceiver
{
    #region Fields

    /// <summary>
    /// Set to typeof(T); it goes into every pending intent, alarm and grid builder so broadcasts
    /// return to the receiver that built the view, and GetKey uses it to prefix keys.
    /// </summary>
    private readonly Type _broadcastReceiverType; 
    private readonly ILogger<T> _logger;
    private readonly int _appWidgetId;
    private readonly WidgetConfiguration _widgetConfiguration;
    private readonly WidgetStyleConfiguration _widgetStyle;
    /// <summary>
    /// The style and calendar sections are taken once, in the constructor, from the configuration
    /// built for this widget id.
    /// </summary>
    private readonly CalendarComponentConfiguration _calendarComponentConfiguration;

    #endregion

    #region Properties

    private static CultureInfo CurrentUiCulture => Cultures.CurrentUiCulture;

    /// <summary>
    /// Optional progress sink; when null, tracing is skipped, and it is also handed to
    /// CalendarGridBuilder so the grid's steps are reported.
    /// </summary>
    public Action<string>? TracingEvent { get; set; } = null;

    #endregion

    #region ctor

    /// <summary>
    /// Public ctor of the calendar component.
    /// </summary>
    /// <param name="logger"></param>
    /// <param name="appWidgetId"></param>
    public CalendarComponent(ILogger<T> logger, int appWidgetId)
    {
        _broadcastReceiverType = typeof(T);
        _logger = logger;
        _appWidgetId = appWidgetId;

        _widgetConfiguration = new WidgetConfiguration(_appWidgetId);
        _widgetStyle = _widgetConfiguration.WidgetStyle;
        _calendarComponentConfiguration = _widgetConfiguration.CalendarComponent;
    }

    /// <summary>
    /// Each key is rebuilt through GetKey on every access; the same name serves both as alarm key
    /// and as intent action, which is why ProcessIntent can match alarms by action.
    /// </summary>
    private string MidnightAlarmKey => GetKey(nameof(MidnightAlarmKey));

    private string Midnight1HourAlarmKey => GetKey(nameof(Midnight1HourAlarmKey));

    private string Midnight2HoursAlarmKey => GetKey(nameof(Midnight2HoursAlarmKey));

    private string UpdateAlarmKey => GetKey(nameof(UpdateAlarmKey));

    private string PreviousMonthAction => GetKey(nameof(PreviousMonthAction));

    private string NextMonthAction => GetKey(nameof(NextMonthAction));

    private string MoveToCurrentDateAction => GetKey(nameof(MoveToCurrentDateAction));

    /// <summary>
    /// Matched in ProcessIntent with a case-insensitive StartsWith rather than equality, so a
    /// day-click action may carry extra text after this key.
    /// </summary>
    private string DayClickAction => GetKey(nameof(DayClickAction));

    private string RequestAccessAction => GetKey(nameof(RequestAccessAction));

    private string ConfigurationAction => GetKey(nameof(ConfigurationAction));

    private string UpdateAction => GetKey(nameof(UpdateAction));

    #endregion

    #region RemoteViews

    /// <summary>
    /// Builds the remote view. 
    /// </summary>
    /// <param name="context"></param>
    /// <param name="token"></param>
    /// <returns></returns>
    public RemoteViews BuildRemoteViews(Context context, CancellationToken token)
    {
        // A fresh layout is inflated on every call; the grid and sun rows are appended with
        // AddView, so reusing an earlier RemoteViews would stack duplicate rows.
        var widgetView = new RemoteViews(context.PackageName, Resource.Layout.calendar_component);

        // Alarms are rescheduled on every render: when the midnight alarm fires, ProcessIntent
        // returns true, the widget is rebuilt and the next night's alarms are set again.
        ScheduleMidnightAlarm(context);
        if (_calendarComponentConfiguration.ShowSun)
        {
            // The 20-minute update alarm is only set when the sun grid is shown, since nothing
            // else on this view changes within a day.
            ScheduleUpdateAlarm(context, TimeSpan.FromMinutes(20));
        }
        
        // Cancellation is checked between stages so a cancelled render stops before the next step;
        // the OperationCanceledException propagates to the caller.
        token.ThrowIfCancellationRequested();

        SetTexts(widgetView);

        token.ThrowIfCancellationRequested();

        RegisterClicks(context, widgetView);

        token.ThrowIfCancellationRequested();

        BuildCalendarGrid(context, widgetView, token);
        
        token.ThrowIfCancellationRequested();

        BuildSunGrid(context, widgetView);

        return widgetView;
    }

    private void SetTexts(RemoteViews widgetView)
    {
        TracingEvent?.Invoke("Starting SetTexts");

        // The title shows the stored display month, with DateTimeOffset.Now as the default value,
        // formatted by the configured year-month pattern in the UI culture.
        widgetView.SetTextViewText(Resource.Id.TitleTextView, 
            WidgetDataManager.GetDateTimeOffsetValue(_appWidgetId, DataManagerKeys.CalendarDisplayMonth, DateTimeOffset.Now)
                .ToString(_calendarComponentConfiguration.GetYearMonthPattern(), CurrentUiCulture));

        // The custom header color is used only when enabled, otherwise the widget's default text
        // color; the same color goes to the title and every header control so they match.
        Color headerTextColor = (_calendarComponentConfiguration.HeaderTextColorEnabled ? _calendarComponentConfiguration.HeaderTextColor : _widgetStyle.DefaultTextColor).ToColor();
        widgetView.SetTextColor(Resource.Id.TitleTextView, headerTextColor);

        widgetView.SetTextColor(Resource.Id.NextMonthImageView, headerTextColor);
        widgetView.SetTextColor(Resource.Id.PreviousMonthImageView, headerTextColor);
        widgetView.SetTextColor(Resource.Id.SettingsImageView, headerTextColor);
        widgetView.SetTextColor(Resource.Id.WeatherImageView, headerTextColor);
        widgetView.SetTextColor(Resource.Id.WeatherTextView, headerTextColor);

        // Without this flag the layout's own header background is left as is.
        if (_calendarComponentConfiguration.HeaderBackgroundColorEnabled)
        {
            widgetView.SetInt(Resource.Id.HeaderLinearLayout, "setBackgroundColor", _calendarComponentConfiguration.HeaderBackgroundColor);
        }
    }

    private void RegisterClicks(Context context, RemoteViews widgetView)
    {
        TracingEvent?.Invoke("Starting RegisterClicks");

        // The weather icon is clickable only while some permission is missing, and then opens the
        // permission request; otherwise it is hidden.
        if (_widgetConfiguration.GetMissingPermissions().Any())
        {
            widgetView.SetOnClickPendingIntent(Resource.Id.WeatherImageView,
                Intents.Creation.CreatePendingIntent(context, _broadcastReceiverType!, RequestAccessAction, _appWidgetId));
        }
        else
        {
            widgetView.SetViewVisibility(Resource.Id.WeatherImageView, ViewStates.Gone);
        }

        if (_calendarComponentConfiguration.ShowSun)
        {
            // Tapping the sun text sends UpdateAction, which ProcessIntent treats like the alarms
            // and answers with a re-render.
            widgetView.SetOnClickPendingIntent(Resource.Id.WeatherTextView,
                Intents.Creation.CreatePendingIntent(context, _broadcastReceiverType!, UpdateAction, _appWidgetId));
        }
        else
        {
            widgetView.SetViewVisibility(Resource.Id.WeatherTextView, ViewStates.Gone);
        }

        // All header clicks carry the widget id so the receiver can find this widget's stored
        // month again.
        widgetView.SetOnClickPendingIntent(Resource.Id.NextMonthImageView,
            Intents.Creation.CreatePendingIntent(context, _broadcastReceiverType!, NextMonthAction, _appWidgetId));

        widgetView.SetOnClickPendingIntent(Resource.Id.PreviousMonthImageView,
            Intents.Creation.CreatePendingIntent(context, _broadcastReceiverType!, PreviousMonthAction, _appWidgetId));

        // Tapping the title jumps back to the current month.
        widgetView.SetOnClickPendingIntent(Resource.Id.TitleTextView,
            Intents.Creation.CreatePendingIntent(context, _broadcastReceiverType!, MoveToCurrentDateAction, _appWidgetId));

        widgetView.SetOnClickPendingIntent(Resource.Id.SettingsImageView,
            Intents.Creation.CreatePendingIntent(context, _broadcastReceiverType!, ConfigurationAction, _appWidgetId));
    }

    private void BuildCalendarGrid(Context context, RemoteViews widgetView, CancellationToken token)
    {
        TracingEvent?.Invoke("Starting BuildCalendarGrid");

        var displayMonth = WidgetDataManager.GetDateTimeOffsetValue(_appWidgetId, DataManagerKeys.CalendarDisplayMonth, DateTimeOffset.Now);
        // The builder gets DayClickAction so each day cell sends its click back to this receiver.
        var calendarGridBuilder = new CalendarGridBuilder(context, _broadcastReceiverType!, displayMonth, _appWidgetId, DayClickAction, TracingEvent);
        
        token.ThrowIfCancellationRequested();

        // Rows are appended in the order the builder returns them.
        var rows = calendarGridBuilder.GetGridRows();
        foreach (var row in rows)
        {
            widgetView.AddView(Resource.Id.CalendarMonthLinearLayout, row);
        }
        
        token.ThrowIfCancellationRequested();

        // The background bitmap is optional; when null, the background image view keeps what the
        // layout defines.
        var bitmap = calendarGridBuilder.GetBackgroundBitmap();
        if (bitmap != null)
        {
            widgetView.SetImageViewBitmap(Resource.Id.BackgroundImageView, bitmap);
        }
    }

    /// <summary>
    /// Adds the rows of the sun grid, which place the sun by its current position at the device's location.
    /// </summary>
    /// <param name="context"></param>
    /// <param name="widgetView"></param>
    public void BuildSunGrid(Context context, RemoteViews widgetView)
    {
        // BuildRemoteViews calls this unconditionally, so this guard alone decides whether sun
        // rows are added.
        if (!_calendarComponentConfiguration.ShowSun)
        {
            return;
        }

        TracingEvent?.Invoke("Starting BuildSunGrid");

        var sunGridBuilder = new SunGridBuilder(context, _broadcastReceiverType!, _appWidgetId);
        var rows = sunGridBuilder.GetGridRows();
        foreach (var row in rows)
        {
            widgetView.AddView(Resource.Id.CalendarSunLinearLayout, row);
        }
    }

    #endregion

    #region Intent handling

    /// <summary>
    /// Returns true only when the shown content changes (month navigation, jump to today, boot,
    /// location update, alarms, system time and package broadcasts); day clicks, configuration and
    /// permission requests start activities and return false, so the caller does not redraw.
    /// </summary>
    public bool ProcessIntent(Context context, Intent intent)
    {
        // A null or empty action is not handled.
        if (String.IsNullOrEmpty(intent.Action))
        {
            return false;
        }

        var handled = false;

        // Every entry resets the view to the current month; the boot broadcast appears here too,
        // but its own branch above is tested first.
        string[] handleAlarms =
        {
            MoveToCurrentDateAction,
            MidnightAlarmKey,
            Midnight1HourAlarmKey,
            Midnight2HoursAlarmKey,
            UpdateAlarmKey,
            AppWidgetManager.ActionAppwidgetOptionsChanged,
            AppWidgetManager.ActionAppwidgetUpdate,
            Intent.ActionDateChanged,
            Intent.ActionTimeChanged,
            Intent.ActionPackageChanged,
            Intent.ActionPackageReplaced,
            Intent.ActionPackageRestarted,
            Intent.ActionMyPackageReplaced,
            Intent.ActionBootCompleted,
            UpdateAction
        };

        if (intent.Action == NextMonthAction)
        {
            MoveToNextMonth();
            handled = true;
        }
        else if (intent.Action == PreviousMonthAction)
        {
            MoveToPreviousMonth();
            handled = true;
        }
        else if (intent.Action == Intent.ActionBootCompleted)
        {
            // On boot, location updates are registered again for sun widgets before the month is
            // reset.
            if (_calendarComponentConfiguration.ShowSun)
            {
                LocationService.RegisterLocationUpdates<T>(_broadcastReceiverType!, context, _appWidgetId, _logger);
            }

            MoveToCurrentDate();
            handled = true;
        }
        else if (intent.Action == LocationService.LocationUpdatedIntent.Action)
        {
            // The location carried by the intent is stored, and true is returned so the sun grid
            // is redrawn with it.
            LocationService.SetLastKnownLocation(intent);
            handled = true;
        }
        else if (handleAlarms.Contains(intent.Action))
        {
            MoveToCurrentDate();
            handled = true;
        }
        else if (intent.Action.StartsWith(DayClickAction, StringComparison.InvariantCultureIgnoreCase))
        {
            // The date extra is parsed with the invariant culture; a missing extra reaches
            // DateTimeOffset.Parse as null, which throws ArgumentNullException.
            var date = DateTimeOffset.Parse(intent.GetStringExtra(Intents.IntentExtraKeys.Date)!, CultureInfo.InvariantCulture);
            ShowCalendarDay(context, date);
        }
        else if (intent.Action == ConfigurationAction)
        {
            ShowConfiguration(context);
        }
        else if (intent.Action == RequestAccessAction)
        {
            RequestPermissions(context);
        }

        return handled;
    }

    /// <summary>
    /// AddMonths clamps the day: from the 31st of January it lands on the 28th or 29th of February,
    /// and going back gives the 28th or 29th of January, which still shows the right month.
    /// </summary>
    private void MoveToNextMonth()
    {
        var calendarMonth = WidgetDataManager.GetDateTimeOffsetValue(_appWidgetId, DataManagerKeys.CalendarDisplayMonth, DateTimeOffset.Now).AddMonths(1);
        WidgetDataManager.SetDateTimeOffsetValue(_appWidgetId, DataManagerKeys.CalendarDisplayMonth, calendarMonth);
    }

    private void MoveToPreviousMonth()
    {
        var calendarMonth = WidgetDataManager.GetDateTimeOffsetValue(_appWidgetId, DataManagerKeys.CalendarDisplayMonth, DateTimeOffset.Now).AddMonths(-1);
        WidgetDataManager.SetDateTimeOffsetValue(_appWidgetId, DataManagerKeys.CalendarDisplayMonth, calendarMonth);
    }

    private void MoveToCurrentDate()
    {
        // The full current time is stored; only its year and month matter to the title and grid.
        WidgetDataManager.SetDateTimeOffsetValue(_appWidgetId, DataManagerKeys.CalendarDisplayMonth, DateTimeOffset.Now);
    }

    #endregion

    #region Alarms

    private void ScheduleMidnightAlarm(Context context)
    {
        var date = DateTimeOffset.Now;
        // Three alarms are set for tomorrow at 00:00:01, 01:00:01 and 02:00:01 using today's
        // offset; at 22:15 today all land on the next day, and if a daylight-saving change shifts
        // the offset overnight, at least one of the later alarms still fires after the local date
        // changes.
        var midnightDate = new DateTimeOffset(date.Year, date.Month, date.Day, 0, 0, 1, date.Offset).AddDays(1);

        AlarmService.SetAlarm<T>(context, _logger, _broadcastReceiverType!, midnightDate, MidnightAlarmKey, _appWidgetId);

        var midnight1HourDate = new DateTimeOffset(date.Year, date.Month, date.Day, 1, 0, 1, date.Offset).AddDays(1);
        AlarmService.SetAlarm<T>(context, _logger, _broadcastReceiverType!, midnight1HourDate, Midnight1HourAlarmKey, _appWidgetId);

        var midnight2HoursDate = new DateTimeOffset(date.Year, date.Month, date.Day, 2, 0, 1, date.Offset).AddDays(1);
        AlarmService.SetAlarm<T>(context, _logger, _broadcastReceiverType!, midnight2HoursDate, Midnight2HoursAlarmKey, _appWidgetId);
    }

    private void ScheduleUpdateAlarm(Context context, TimeSpan timeSpan)
    {
        // The time is relative to this build, so each render pushes the update 20 minutes from
        // now.
        DateTimeOffset alarmDate = DateTimeOffset.Now.Add(timeSpan);
        AlarmService.SetAlarm<T>(context, _logger, _broadcastReceiverType!, alarmDate, UpdateAlarmKey, _appWidgetId);
    }

    #endregion

    #region Actions

    private void ShowCalendarDay(Context context, DateTimeOffset date)
    {
        try
        {
            // Builds the calendar provider's time URI with the date in epoch milliseconds, the
            // form calendar apps open at a given moment.
            var calendarUri = CalendarContract.ContentUri;
            var builder = calendarUri!.BuildUpon();
            builder.AppendPath("time");
            _logger.LogInfo($"Navigate to calendar on {date:O}");

            ContentUris.AppendId(builder, date.ToUnixTimeMilliseconds());

            var intent = new Intent(Intent.ActionView)
                .SetData(builder.Build());
            
            // NewTask is required because the context here is a receiver, not an activity.
            intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);
            context.StartActivity(intent);
        }
        catch (ActivityNotFoundException ex)
        {
            _logger.LogWarning(ex.Message, ex);
            Toast.MakeText(context, context.Resources?.GetString(Resource.String.no_calendar_app_message), ToastLength.Long)?.Show();
        }
    }

    private void ShowConfiguration(Context context)
    {
        // The flag is set before the activity starts.
        _widgetConfiguration.ShouldShowConfiguration = true;
        using Intent intent = new Intent(context, typeof(WidgetConfigurationActivity));
        intent.PutExtra(IntentExtraKeys.AppWidgetId, _appWidgetId);

        // The receiver type's name and assembly are passed along with the widget id so the
        // configuration activity knows which widget type it serves.
        var widgetType = typeof(T);
        intent.PutExtra(IntentExtraKeys.AppWidgetClassName, widgetType.FullName);
        intent.PutExtra(IntentExtraKeys.AppWidgetAssembly, widgetType.Assembly.FullName);

        intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);
        context.StartActivity(intent);
    }

    private void RequestPermissions(Context context)
    {
        // Only the permissions missing at this moment are passed to the request activity.
        _logger.LogInfo("Requesting permissions");
        using Intent intent = RequestAccessActivity.CreateIntent(context, _widgetConfiguration.GetMissingPermissions().ToArray(), _appWidgetId);
        
        intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);
        context.StartActivity(intent);
    }

    #endregion

    #region Private

    /// <summary>
    /// Example: for T = CalendarWidget the key for MidnightAlarmKey is
    /// "CalendarWidget.CalendarWidgetApp.Calendar.CalendarWidget.CalendarComponent.MidnightAlarmKey",
    /// since nameof gives "CalendarComponent" without the type argument.
    /// </summary>
    private string GetKey(string key)
    {
        return $"{_broadcastReceiverType.FullName}.{nameof(CalendarComponent<T>)}.{key}";
    }

    #endregion
}
