/*
 * Writes messages to the Android log under the full name of T, and for warnings and errors can
 * also store them through ILogsRepository for SendingService to upload later. Debug and info
 * messages go only to the Android log. The repository is resolved from
 * ApplicationConstants.ServiceProvider, so that provider must be built before any logger is
 * created.
 */
using System.Threading.Tasks;
using Android.Util;
using CalendarWidget.ApplicationManager;
using CalendarWidget.Logging.Abstractions;
using CalendarWidget.Repository;
using Microsoft.Extensions.DependencyInjection;
using LogLevel = Microsoft.Extensions.Logging.LogLevel;

namespace CalendarWidget.Logging
{
    public class Logger<T> : ILogger<T>
    {
        private readonly ILogsRepository _logsRepository;

        private static string Tag => typeof(T).FullName;
        /// <summary>
        /// Static, so one threshold applies to every Logger&lt;T&gt; regardless of T.
        /// </summary>
        private static LogLevel _minimalLogLevel = LogLevel.Warning;

        public Logger()
        {
            _logsRepository = ApplicationConstants.ServiceProvider.GetRequiredService<ILogsRepository>();
        }
        
        public void LogDebug(string message)
        {
            Log.Debug(Tag, message);
        }

        public void LogInfo(string message)
        {
            Log.Info(Tag, message);
        }

        public void LogWarning(string message, System.Exception exception = null, bool saveApplicationLog = true)
        {
            Log.Warn(Tag, message + ". Exception: " + exception);
            
            if (!saveApplicationLog) return;

            SaveLog(message, exception, LogLevel.Warning);
        }

        public void LogError(string message, System.Exception exception = null, bool saveApplicationLog = true)
        {
            Log.Error(Tag, message + ". Exception: " + exception);
            
            if (!saveApplicationLog) return;
            
            SaveLog(message, exception, LogLevel.Error);
        }

        private void SaveLog(string message, System.Exception exception, LogLevel logLevel)
        {
            // LogLevel runs from Trace (lowest) to Critical (highest), so with the Warning
            // threshold (3) an Error (4) is saved and anything below 3 returns here.
            if (_minimalLogLevel > logLevel)
                return;
            
            var exceptionMessage = exception == null
                ? ""
                : $"Message: {exception.Message}. StackTrace {exception.StackTrace}. Exception: {exception}";

            var logItem = new Repository.Entities.Log(Tag, (int) logLevel, message, exceptionMessage);
            // Blocks the caller until the save finishes, so the entry is stored before LogWarning
            // or LogError returns.
            Task.Run(async () => await _logsRepository.SaveItemAsync(logItem)).Wait();
        }
    }
}
