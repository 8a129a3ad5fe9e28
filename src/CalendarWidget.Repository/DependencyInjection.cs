/*
 * Registers both repositories as transient services; every resolved instance still uses the one
 * static database connection.
 */
using CalendarWidget.Repository.Entities;
using Microsoft.Extensions.DependencyInjection;

namespace CalendarWidget.Repository;

public static class DependencyInjection
{
    public static void RegisterDependencies(ServiceCollection services)
    {
        services.AddTransient<IApplicationUsageRepository, ApplicationUsageRepository>();
        services.AddTransient<ILogsRepository, LogsRepository>();
    }
}
