/*
 * Reads settings from the embedded resource named after this namespace plus ".appsettings.json"
 * and deserializes them into ApplicationSettingsModel. It returns null when the resource isn't
 * embedded.
 */
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace CalendarWidget.ApplicationManager {
    internal static class ApplicationSettingsManager {
        internal static ApplicationSettingsModel LoadSettings() {
            var assembly = typeof(ApplicationSettingsManager).GetTypeInfo().Assembly;
            var stream = assembly.GetManifestResourceStream(typeof(ApplicationSettingsManager).Namespace + ".appsettings.json");

            if (stream == null) {
                return null;
            }
            
            // Disposing the reader also closes the resource stream.
            using (var reader = new StreamReader(stream)) {
                var json = reader.ReadToEnd();
                return JsonSerializer.Deserialize<ApplicationSettingsModel>(json);
            }
        }
    }
}
