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

        /// <summary>
        /// Every context gives Resources.System here, whereas on Android that holds only framework
        /// resources and a context returns the app's own.
        /// </summary>
        public virtual Res.Resources? Resources => Res.Resources.System;

        public virtual PM.PackageManager? PackageManager => PM.PackageManager.Instance;

        /// <summary>No themes on the stand-in host.</summary>
        public virtual Res.Resources.Theme? Theme => null;

        public virtual void StartActivity(Intent intent) => StandIn.Host.StartActivity(this, intent, -1);

        public virtual PM.Permission CheckSelfPermission(string permission) =>
            StandIn.Host.IsGranted(permission) ? PM.Permission.Granted : PM.Permission.Denied;
    }

    public partial class ContextWrapper : Context
    {
    }
}
