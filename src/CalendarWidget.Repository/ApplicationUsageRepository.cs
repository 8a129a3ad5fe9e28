/*
 * Stores and reads application usage records through the inherited generic repository operations.
 */
using CalendarWidget.Repository.Entities;

namespace CalendarWidget.Repository;

public class ApplicationUsageRepository : BaseRepository<ApplicationUsage>, IApplicationUsageRepository
{ }
