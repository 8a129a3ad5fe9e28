/*
 * Registers the calendar-plus-agenda widget receiver, which stacks a CalendarComponent and an
 * AgendaComponent in one layout. A build fills each frame with its component's view and then binds
 * the agenda's events service to the outer view. A received broadcast goes first to the base
 * provider, then to the calendar component and then the agenda component, and the widget is
 * redrawn when either reports a change or a retry alarm arrives.
 */
#nullable enable

using Android.App;
using Android.Appwidget;
using Android.Content;
using Android.Widget;
using CalendarWidget.CalendarWidgetApp.Agenda;
using CalendarWidget.CalendarWidgetApp.Location;
using CalendarWidget.CalendarWidgetApp.Widget;
using System.Threading;
using System.Threading.Tasks;

namespace CalendarWidget.CalendarWidgetApp.Calendar;

[BroadcastReceiver(
    Label = "Calendar With Agenda Widget",
    Exported = true, 
    Name = "com.belmevo.calendarwidgetapp.CalendarWithAgendaWidget")]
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
[IntentFilter(new[] {
        Intent.ActionProviderChanged,
    },
    DataScheme = "content",
    DataHost = "com.android.calendar"
    )]
[MetaData("android.appwidget.provider", Resource = "@xml/calendar_with_agenda_widget_provider")]
public class CalendarWithAgendaWidget : BaseWidgetProvider<CalendarWithAgendaWidget>
{
    // Unlike the calendar-only widget, the outer layout id is passed to the base provider.
    public CalendarWithAgendaWidget()
        : base(Resource.Id.widget_calendar_with_agenda)
    {
    }

    /// <summary>
    /// Builds the remote view (a view that can be injected in a different activity) that can be used to display the calendar with the agenda widget.
    /// </summary>
    /// <param name="context"></param>
    /// <param name="appWidgetId"></param>
    /// <param name="token"></param>
    /// <returns></returns>
    public override RemoteViews BuildRemoteViews(Context context, int appWidgetId, CancellationToken token)
    {
        RemoteViews widgetView = new RemoteViews(context.PackageName, Resource.Layout.widget_calendar_with_agenda);

        AddTracingEvent($"Processing Calendar component for widget id {appWidgetId}");
        
        var calendarComponent = new CalendarComponent<CalendarWithAgendaWidget>(Logger, appWidgetId)
        {
            TracingEvent = AddTracingEvent
        };

        // The calendar frame is cleared before adding, so repeated builds do not stack views.
        RemoteViews calendarView = calendarComponent.BuildRemoteViews(context, token);
        widgetView.RemoveAllViews(Resource.Id.CalendarComponentFrameLayout);
        widgetView.AddView(Resource.Id.CalendarComponentFrameLayout, calendarView);
        
        // Cancellation is checked only once the calendar part is built; the calendar component
        // checks its own stages internally.
        token.ThrowIfCancellationRequested();

        AddTracingEvent($"Processing Agenda component for widget id {appWidgetId}");

        var agendaComponent = new AgendaComponent<CalendarWithAgendaWidget>(Logger, appWidgetId)
        {
            TracingEvent = AddTracingEvent
        };
        
        // The agenda view goes into its own frame, cleared first like the calendar frame.
        RemoteViews agendaView = agendaComponent.BuildRemoteViews(context, token);
        widgetView.RemoveAllViews(Resource.Id.AgendaComponentFrameLayout);
        widgetView.AddView(Resource.Id.AgendaComponentFrameLayout, agendaView);

        AddTracingEvent($"Binding events service to agenda for widget id {appWidgetId}");
        
        token.ThrowIfCancellationRequested();

        // Binding happens after the agenda view is added and targets the outer view, which now
        // contains it.
        agendaComponent.BindEventsService(context, widgetView);
        
        token.ThrowIfCancellationRequested();

        return widgetView;
    }

    #region Actions 

    protected override async Task OnReceive(Context context, Intent intent, AppWidgetManager appWidgetManager, int appWidgetId, CancellationToken token)
    {
        await base.OnReceive(context, intent, appWidgetManager, appWidgetId, token);

        var calendarComponent = new CalendarComponent<CalendarWithAgendaWidget>(Logger, appWidgetId);
        var agendaComponent = new AgendaComponent<CalendarWithAgendaWidget>(Logger, appWidgetId);

        // The || short-circuits: when the calendar component handles an intent (for example a time
        // change), the agenda component never sees it; intents the calendar returns false for,
        // such as day clicks, still reach the agenda.
        if (calendarComponent.ProcessIntent(context, intent) ||
            agendaComponent.ProcessIntent(context, intent) ||
            intent.Action == RetryAlarmKey)
        {
            UpdateWidget(context, appWidgetManager, appWidgetId);
        }
    }

    #endregion

    protected override WidgetTypes GetWidgetType()
    {
        return WidgetTypes.CalendarWithAgenda;
    }
}
