/*
 * Holds app-wide values that are read lazily and cached in static fields. The correlation id is
 * kept in preferences through ApplicationDataManager, so it stays the same across launches.
 * Settings come from ApplicationSettingsManager, and version strings come from Xamarin.Essentials
 * VersionTracking. The service provider can be set once and is then fixed.
 */
using System;
using Xamarin.Essentials;

namespace CalendarWidget.ApplicationManager {
    public static class ApplicationConstants {
        public const String PackageName = "com.belmevo.calendarwidgetapp";

        private static ApplicationSettingsModel _applicationSettings;
        private static IServiceProvider _serviceProvider;
        private static String _applicationVersion;
        private static String _buildVersion;

        /// <summary>
        /// True only when the package name contains the pro suffix.
        /// </summary>
        public static Boolean IsPro => PackageName.Contains("calendarwidgetapppro");

        public static Guid ApplicationCorrelationId {
            get {
                // The key is the type's full name plus the property name, giving a fixed
                // preference key.
                var correlationId = ApplicationDataManager.GetGuidValue(GetKey(nameof(ApplicationCorrelationId)));
                if (correlationId.HasValue) {
                    return correlationId.Value;
                }

                // A missing or unparseable stored value makes a new GUID, which is saved so later
                // reads return it.
                correlationId = Guid.NewGuid();
                ApplicationDataManager.SetValue(GetKey(nameof(ApplicationCorrelationId)), correlationId.Value);
                return correlationId.Value;
            }
        }

        /// <summary>
        /// LoadSettings returns null when the resource is absent, so the load is tried again on
        /// each access.
        /// </summary>
        public static ApplicationSettingsModel ApplicationSettings => _applicationSettings ?? (_applicationSettings = ApplicationSettingsManager.LoadSettings());
        
        public static IServiceProvider ServiceProvider {
            get { return _serviceProvider; }
            set {
                // The first non-null value wins, and any later assignment is ignored.
                if (_serviceProvider == null) {
                    _serviceProvider = value;
                }
            }
        }
        
        public static String ApplicationVersion => _applicationVersion ?? (_applicationVersion = VersionTracking.CurrentVersion);
        public static String BuildVersion => _buildVersion ?? (_buildVersion = VersionTracking.CurrentBuild);

        private static String GetKey(String key) {
            return typeof(ApplicationConstants).FullName + "." + key;
        }
    }
}
