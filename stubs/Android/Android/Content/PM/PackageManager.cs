// Stand-in for Android.Content.PM.PackageManager and PackageInfo (Mono.Android): the installed app's
// package info; the first install time is kept in the data folder (StandIn.Host.FirstInstallTime).
namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1,
        Granted = 0,
    }

    [System.Flags]
    public enum PackageInfoFlags
    {
    }

    public partial class PackageInfo : Java.Lang.Object
    {
        public long FirstInstallTime { get; set; }
    }

    public partial class PackageManager : Java.Lang.Object
    {
        internal static PackageManager Instance { get; } = new();

        public PackageInfo GetPackageInfo(string packageName, Android.Content.PM.PackageInfoFlags flags) => GetPackageInfo(packageName, PackageInfoFlags.Of((long)flags));

        /// <summary>The app is the only package on the stand-in device.</summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags) =>
            new() { FirstInstallTime = StandIn.Host.FirstInstallTime };

        public sealed partial class PackageInfoFlags : Java.Lang.Object
        {
            private PackageInfoFlags(long value) => Value = value;

            public long Value { get; }

            public static PackageInfoFlags Of(long value) => new(value);
        }
    }
}
