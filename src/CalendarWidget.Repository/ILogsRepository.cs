/*
 * Repository for Log entities that adds nothing to IBaseRepository.
 */
using CalendarWidget.Repository.Entities;

namespace CalendarWidget.Repository;

public interface ILogsRepository : IBaseRepository<Log>
{ }
