/*
 * Describes the app inside an outgoing log, taking the name and correlation id from
 * ApplicationConstants and the versions from the stored entry.
 */
using System;
using CalendarWidget.ApplicationManager;

namespace CalendarWidget.Logging.Sending
{
    internal class ApplicationModel
    {
        public string ApplicationName { get; }
        public string ApplicationVersion { get; }
        public string BuildVersion { get; }
        
        public Guid ApplicationCorrelationId { get; }

        public ApplicationModel(string applicationVersion, string buildVersion)
        {
            ApplicationName = ApplicationConstants.PackageName;
            ApplicationCorrelationId = ApplicationConstants.ApplicationCorrelationId;
            // Null or whitespace stored versions fall back to the running app's values, so an
            // entry saved with "" is sent with the current ApplicationVersion.
            ApplicationVersion = !string.IsNullOrWhiteSpace(applicationVersion)
                ? applicationVersion
                : ApplicationConstants.ApplicationVersion;
            
            BuildVersion = !string.IsNullOrWhiteSpace(buildVersion)
                ? buildVersion
                : ApplicationConstants.BuildVersion;
        }
    }
}
