/*
 * Repository for ApplicationUsage entities that adds nothing to IBaseRepository.
 */
using CalendarWidget.Repository.Entities;

namespace CalendarWidget.Repository;

public interface IApplicationUsageRepository : IBaseRepository<ApplicationUsage>
{ }
