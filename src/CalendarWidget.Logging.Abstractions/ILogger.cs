namespace CalendarWidget.Logging.Abstractions
{
    /// <summary>
    /// Logs tagged with the full name of T. Warnings and errors are also stored unless
    /// saveApplicationLog is false.
    /// </summary>
    public interface ILogger<T>
    {
        void LogDebug(string message);

        void LogInfo(string message);

        void LogWarning(string message, System.Exception exception = null, bool saveApplicationLog = true);

        void LogError(string message, System.Exception exception = null, bool saveApplicationLog = true);
    }
}
