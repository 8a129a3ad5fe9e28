/*
 * Remote views service that hands the widget's events list a fresh AgendaViewFactory for each bind
 * intent. The intent it receives is the one built in AgendaComponent.BindEventsService.
 */
using Android.App;
using Android.Content;
using Android.Widget;
using CalendarWidget.CalendarWidgetApp.RemoteView;

namespace CalendarWidget.CalendarWidgetApp.Agenda
{
    /// <summary>
    /// Only holders of the bind-remote-views permission can connect, as the launcher does.
    /// </summary>
    [Service(Permission = "android.permission.BIND_REMOTEVIEWS", Exported = true)]
    internal class AgendaService : BaseRemoteViewsService<AgendaService>
    {
        public AgendaService() : base()
        {
            Logger.LogInfo("AgendaService is created");
        }

        public override RemoteViewsService.IRemoteViewsFactory? OnGetViewFactory(Intent? intent)
        {
            Logger.LogInfo("AgendaService OnGetViewFactory");
            // The factory gets the application context, not the service.
            return new AgendaViewFactory(ApplicationContext!, intent!);
        }
    }
}
