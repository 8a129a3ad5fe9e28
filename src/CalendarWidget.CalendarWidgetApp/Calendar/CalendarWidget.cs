/*
 * Registers the calendar-only app widget receiver and renders it by nesting one CalendarComponent
 * view inside the widget layout. Each broadcast first goes through the base provider, then to a
 * new CalendarComponent for the widget id. The widget is redrawn when the component reports a
 * change or when the action is the base provider's retry alarm.
 */
#nullable enable

using Android.App;
using Android.Appwidget;
using Android.Content;
using Android.Widget;
using CalendarWidget.CalendarWidgetApp.Location;
using CalendarWidget.CalendarWidgetApp.Widget;
using System;
using System.Threading;
using System.Threading.Tasks;
using Intent = Android.Content.Intent;

namespace CalendarWidget.CalendarWidgetApp.Calendar;

/// <summary>
/// Calendar set up with the broadcast receiver so it can be used as an app widget.
/// </summary>
[BroadcastReceiver(
    Label = "Calendar Widget",
    Exported = true,
    Name = "com.belmevo.calendarwidgetapp.CalendarWidget")]
[IntentFilter(new[]
{
    AppWidgetManager.ActionAppwidgetUpdate,
    AppWidgetManager.ActionAppwidgetOptionsChanged,
    Intent.ActionDateChanged,
    Intent.ActionTimeChanged,
    Intent.ActionPackageChanged,
    Intent.ActionPackageReplaced,
    Intent.ActionPackageRestarted,
    Intent.ActionMyPackageReplaced,
    Intent.ActionBootCompleted,
    LocationService.LocationUpdatedIntent.Action
})]
[MetaData("android.appwidget.provider", Resource = "@xml/calendar_widget_provider")]
public class CalendarWidget : BaseWidgetProvider<CalendarWidget>
{
    // The calendar frame id is passed to the base provider.
    public CalendarWidget() : base(Resource.Id.CalendarComponentFrameLayout)
    {
    }

    public override RemoteViews BuildRemoteViews(Context context, int appWidgetId, CancellationToken token)
    {
        token.ThrowIfCancellationRequested();

        // The outer layout is a fresh instance on each build, holding only the calendar frame
        // filled below.
        var widgetView = new RemoteViews(context.PackageName, Resource.Layout.widget_calendar);

        AddTracingEvent($"Processing Calendar component for widget id {appWidgetId}");

        token.ThrowIfCancellationRequested();

        // The tracing callback is wired in so the component's steps appear in this provider's
        // trace.
        var calendarComponent = new CalendarComponent<CalendarWidget>(Logger, appWidgetId)
        {
            TracingEvent = AddTracingEvent
        };
        
        RemoteViews calendarView = calendarComponent.BuildRemoteViews(context, token);

        // The frame is cleared before the component view is added, so it never holds more than one
        // calendar view.
        widgetView.RemoveAllViews(Resource.Id.CalendarComponentFrameLayout);
        widgetView.AddView(Resource.Id.CalendarComponentFrameLayout, calendarView);

        return widgetView;
    }

    #region Actions

    protected override async Task OnReceive(Context context, Intent intent, AppWidgetManager appWidgetManager, 
        int appWidgetId, CancellationToken token)
    {
        await base.OnReceive(context, intent, appWidgetManager, appWidgetId, token);

        // Created without a TracingEvent, so intent handling is not traced.
        var calendarComponent = new CalendarComponent<CalendarWidget>(Logger, appWidgetId);
        // The retry alarm is not known to the component, so it is checked here to force a redraw.
        if (calendarComponent.ProcessIntent(context, intent) || intent.Action == RetryAlarmKey)
        {
            UpdateWidget(context, appWidgetManager, appWidgetId);
        }
    }
    #endregion

    protected override WidgetTypes GetWidgetType()
    {
        return WidgetTypes.Calendar;
    }
}
