/*
 * Holds logging endpoints, where each URL is the base URL joined directly to its path.
 */
using System;

namespace CalendarWidget.ApplicationManager {
    public class ApplicationSettingsModel {
        public class LoggingModel {
            public String BaseUrl { get; set; }
            public String ApplicationLogsPath { get; set; }
            /// <summary>
            /// No separator is added, so the slash must be in BaseUrl or the path, and a null part
            /// counts as empty.
            /// </summary>
            public String ApplicationLogsUrl => BaseUrl + ApplicationLogsPath;
            public String UsageLogsPath { get; set; }
            public String UsageLogsUrl => BaseUrl + UsageLogsPath;
        }

        public LoggingModel Logging { get; set; }
    }
}
