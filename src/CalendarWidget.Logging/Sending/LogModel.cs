/*
 * Copies the uploaded fields of a stored Log entity; its version fields are not copied here and
 * travel in ApplicationModel instead.
 */
using System;
using CalendarWidget.Repository.Entities;

namespace CalendarWidget.Logging.Sending
{
    internal class LogModel
    {
        public Guid Id { get; }
        public string Class { get; }
        public string Message { get; }
        public int LogLevel { get; }
        public string Exception { get; }
        public DateTimeOffset CreatedOn { get; }

        public LogModel(Log log)
        {
            Id = log.Id;
            Class = log.Class;
            Message = log.Message;
            LogLevel = log.LogLevel;
            CreatedOn = log.CreatedOn;
            Exception = log.Exception;
        }
    }
}
