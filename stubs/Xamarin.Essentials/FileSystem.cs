// Stand-in for Xamarin.Essentials.FileSystem: the app's cache folder in the device's data folder.
using System.IO;

namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        public static string CacheDirectory => Directory.CreateDirectory(Path.Combine(Android.StandIn.Host.DataDirectory, "cache")).FullName;
    }
}
