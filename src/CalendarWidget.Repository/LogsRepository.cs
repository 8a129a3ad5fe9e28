/*
 * Stores and reads log entries through the inherited generic repository operations.
 */
using CalendarWidget.Repository.Entities;

namespace CalendarWidget.Repository;

public class LogsRepository : BaseRepository<Log>, ILogsRepository
{ }
