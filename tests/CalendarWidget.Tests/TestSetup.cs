using System;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CalendarWidget.Tests
{
    internal static class TestSetup
    {
        /// <summary>Every test run gets a fresh device data folder (preferences, databases, calendars).</summary>
        [ModuleInitializer]
        internal static void Init() =>
            Android.StandIn.Host.Init(Path.Combine(Path.GetTempPath(), "calendarwidget-tests-" + Guid.NewGuid().ToString("N")));
    }
}
