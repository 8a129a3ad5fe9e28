// Stand-in for Android.OS.Build and Android.OS.Environment (Mono.Android): the device is API 33
// (Tiramisu); its storage folders live under the host's data folder.
using System.IO;

namespace Android.OS
{
    public enum BuildVersionCodes
    {
        Tiramisu = 33,
    }

    public partial class Build : Java.Lang.Object
    {
        public partial class VERSION : Java.Lang.Object
        {
            /// <summary>
            /// Always Tiramisu here; on a device this is the running API level.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Tiramisu;
        }
    }

    public partial class Environment : Java.Lang.Object
    {
        public const string DirectoryDocuments = "Documents";
        public const string DirectoryDownloads = "Download";

        public static Java.IO.File? DataDirectory => Folder("data");

        public static Java.IO.File StorageDirectory => Folder("storage");

        public static Java.IO.File? ExternalStorageDirectory => Folder(Path.Combine("storage", "emulated", "0"));

        public static Java.IO.File? GetExternalStoragePublicDirectory(string? type) => Folder(Path.Combine("storage", "emulated", "0", type ?? ""));

        private static Java.IO.File Folder(string relative) => new(Path.Combine(StandIn.Host.DataDirectory, relative));
    }
}
