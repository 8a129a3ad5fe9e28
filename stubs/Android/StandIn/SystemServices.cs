// Stand-in host: the system services handed out by Context.GetSystemService.
namespace Android.StandIn
{
    public static partial class Host
    {
        public static string PackageName { get; } = "com.belmevo.calendarwidgetapp";

        private static readonly App.Job.JobScheduler JobScheduler = new();

        /// <summary>
        /// Services other than these four, such as notification, give null here, unlike Android.
        /// </summary>
        internal static Java.Lang.Object? GetSystemService(string name) => name switch
        {
            Content.Context.JobSchedulerService => JobScheduler,
            Content.Context.AlarmService => AlarmManager,
            Content.Context.LocationService => LocationManager,
            Content.Context.LayoutInflaterService => Views.LayoutInflater.From(App.Application.Context),
            _ => null,
        };
    }
}
