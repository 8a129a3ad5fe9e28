// Stand-in for Xamarin.Essentials.FileSystem: the app's cache and files folders in the device's data folder.
using System.IO;

namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        public static string CacheDirectory => Directory.CreateDirectory(Path.Combine(Android.StandIn.Host.DataDirectory, "cache")).FullName;

        public static string AppDataDirectory => Directory.CreateDirectory(Path.Combine(Android.StandIn.Host.DataDirectory, "files")).FullName;
    }
}
