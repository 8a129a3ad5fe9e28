// Stand-in host: facts of the device the app is installed on (package version, network).
namespace Android.StandIn
{
    public static partial class Host
    {
        public static string VersionName { get; set; } = "1.0";

        public static string VersionCode { get; set; } = "1";

        /// <summary>Whether the device has internet access (device command "network on|off").</summary>
        public static bool NetworkOn { get; set; } = true;
    }
}
