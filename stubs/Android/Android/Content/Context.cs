// Stand-in for Android.Content.Context and ContextWrapper (Mono.Android): every context of the app
// shares the one application state of the stand-in host.
namespace Android.Content
{
    public abstract partial class Context : Java.Lang.Object
    {
        public const string AlarmService = "alarm";
        public const string JobSchedulerService = "jobscheduler";
        public const string LayoutInflaterService = "layout_inflater";
        public const string LocationService = "location";

        public virtual string? PackageName => StandIn.Host.PackageName;

        public virtual Context? ApplicationContext => App.Application.Context;

        public virtual ContentResolver? ContentResolver => ContentResolver.Instance;

        public virtual Java.Lang.Object? GetSystemService(string name) => StandIn.Host.GetSystemService(name);
    }

    public partial class ContextWrapper : Context
    {
    }
}
