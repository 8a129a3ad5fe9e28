/*
 * A persisted log entry holding the source class, a numeric level, the message and optional
 * exception text.
 */
using CalendarWidget.ApplicationManager;

namespace CalendarWidget.Repository.Entities;

public class Log : BaseEntity
{
    public string Class { get; set; }
    public int LogLevel { get; set; }
    public string Message { get; set; }
    public string Exception { get; set; }
    public string ApplicationVersion { get; set; }
    public string BuildVersion { get; set; }

    /// <summary>
    /// SQLite materializes rows through this parameterless constructor, which the repository's
    /// new() constraint requires.
    /// </summary>
    public Log() { }

    public Log(string @class, int logLevel, string message, string exception = null)
    {
        Class = @class;
        LogLevel = logLevel;
        Message = message;
        Exception = exception;
        // Version fields are filled only by this constructor, from the application-wide constants.
        ApplicationVersion = ApplicationConstants.ApplicationVersion;
        BuildVersion = ApplicationConstants.BuildVersion;
    }
}
