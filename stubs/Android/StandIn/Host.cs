// Stand-in host: the state of the device the app runs on (data folder, application context).
using System;
using System.IO;

namespace Android.StandIn
{
    public static partial class Host
    {
        /// <summary>
        /// The device's data folder: preferences, databases and calendars live here. Set by the
        /// CALENDARWIDGET_DATA environment variable; the app's LocalApplicationData points into it.
        /// </summary>
        public static string DataDirectory { get; private set; } = Init(Environment.GetEnvironmentVariable("CALENDARWIDGET_DATA"));

        public static string Init(string? dataDirectory)
        {
            DataDirectory = Path.GetFullPath(string.IsNullOrEmpty(dataDirectory)
                ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".calendarwidget-device")
                : dataDirectory);
            Directory.CreateDirectory(DataDirectory);
            Environment.SetEnvironmentVariable("CALENDARWIDGET_DATA", DataDirectory);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataDirectory);
            return DataDirectory;
        }
    }
}
