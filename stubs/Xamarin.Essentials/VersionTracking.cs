// Stand-in for Xamarin.Essentials.VersionTracking: the installed package's version on the stand-in device.
namespace Xamarin.Essentials
{
    public static class VersionTracking
    {
        public static void Track() { }

        public static string CurrentVersion => Android.StandIn.Host.VersionName;

        public static string CurrentBuild => Android.StandIn.Host.VersionCode;
    }
}
