/*
 * Home-screen agenda widget provider. Its intent filters route update, options, date and time,
 * package events, and calendar provider changes to it. Each build nests a fresh AgendaComponent
 * view inside the outer layout and then binds the events list. Each received broadcast first goes
 * through the base provider. The agenda component then decides whether the widget should be
 * rebuilt.
 */
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Appwidget;
using Android.Content;
using Android.Widget;
using CalendarWidget.CalendarWidgetApp.Widget;

namespace CalendarWidget.CalendarWidgetApp.Agenda
{
    [BroadcastReceiver(Label = "Agenda Widget", Exported = true, Name = "com.belmevo.calendarwidgetapp.AgendaWidget")]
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
    })]
    [IntentFilter(new[] { Intent.ActionProviderChanged }, DataHost = "com.android.calendar", DataScheme = "content")]
    [MetaData(AppWidgetManager.MetaDataAppwidgetProvider, Resource = "@xml/agenda_widget_provider")]
    public class AgendaWidget : BaseWidgetProvider<AgendaWidget>
    {
        public AgendaWidget() : base(Resource.Id.Agenda)
        {
        }

        public override RemoteViews BuildRemoteViews(Context context, int appWidgetId, CancellationToken token)
        {
            var widgetView = new RemoteViews(context.PackageName, Resource.Layout.agenda_widget);

            AddTracingEvent($"Processing Agenda component for widget id {appWidgetId}");
            var agendaComponent = new AgendaComponent<AgendaWidget>(Logger, appWidgetId)
            {
                TracingEvent = AddTracingEvent
            };

            var agendaView = agendaComponent.BuildRemoteViews(context, token);
            token.ThrowIfCancellationRequested();

            // The container is cleared first so that repeated builds don't stack copies of the
            // agenda view.
            widgetView.RemoveAllViews(Resource.Id.Agenda);
            widgetView.AddView(Resource.Id.Agenda, agendaView);

            AddTracingEvent($"Binding events service to agenda for widget id {appWidgetId}");
            token.ThrowIfCancellationRequested();

            // Binding happens after the agenda view is nested, on the outer view that now contains
            // the events list.
            agendaComponent.BindEventsService(context, widgetView);

            token.ThrowIfCancellationRequested();

            return widgetView;
        }

        protected override async Task OnReceive(Context context, Intent intent, AppWidgetManager appWidgetManager, int appWidgetId, CancellationToken token)
        {
            await base.OnReceive(context, intent, appWidgetManager, appWidgetId, token);

            var agendaComponent = new AgendaComponent<AgendaWidget>(Logger, appWidgetId);
            // A new component is made per broadcast. The widget is rebuilt when ProcessIntent
            // reports a refresh action or when the base provider's retry alarm fires.
            if (agendaComponent.ProcessIntent(context, intent) || intent.Action == RetryAlarmKey)
            {
                UpdateWidget(context, appWidgetManager, appWidgetId);
            }
        }

        protected override WidgetTypes GetWidgetType()
        {
            return WidgetTypes.Agenda;
        }
    }
}
