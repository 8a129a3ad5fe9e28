// Stand-in for Xamarin.Essentials.Connectivity: the stand-in device's network switch.
namespace Xamarin.Essentials
{
    public enum NetworkAccess
    {
        None = 1,
        Internet = 4,
    }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess => Android.StandIn.Host.NetworkOn ? NetworkAccess.Internet : NetworkAccess.None;
    }
}
