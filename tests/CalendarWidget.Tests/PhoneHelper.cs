using System;
using System.Linq;
using Android.StandIn;

namespace CalendarWidget.Tests
{
    /// <summary>Drives the app on the stand-in device through the same commands a user types.</summary>
    internal static class PhoneHelper
    {
        internal static readonly Device.Phone Phone = new();

        /// <summary>Runs the commands in order; returns what the last one printed.</summary>
        internal static string Run(params string[] commands)
        {
            var output = "";
            foreach (var command in commands) output = Phone.Run(command);
            return output;
        }

        /// <summary>Back to the home screen: every activity finished, no dialog, no toast left.</summary>
        internal static void Home()
        {
            while (Host.TopActivity != null) Host.Back();
            lock (Host.Dialogs) Host.Dialogs.Clear();
            lock (Host.Toasts) Host.Toasts.Clear();
        }

        /// <summary>Adds a widget from the main screen (tap on the container id) and returns its new id.</summary>
        internal static int AddWidget(string addContainerId)
        {
            Home();
            var before = Host.Widgets.Select(w => w.Id).ToList();
            Run("start", "tap " + addContainerId);
            if (Host.PendingPermissions.Count > 0) Run("permission READ_CALENDAR allow");
            Home();
            return Host.Widgets.Select(w => w.Id).Except(before).Single();
        }

        /// <summary>The drawn widget as the device prints it.</summary>
        internal static string Widget(int id) => Run($"widget {id}");
    }
}
