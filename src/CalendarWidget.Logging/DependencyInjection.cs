/*
 * Registers the logging services as transient, so each resolution builds a new instance; the open
 * generic loggers close over whatever type argument the caller requests.
 */
using CalendarWidget.Logging.Abstractions;
using CalendarWidget.Logging.Sending;
using Microsoft.Extensions.DependencyInjection;

namespace CalendarWidget.Logging
{
    public static class DependencyInjection
    {
        public static void RegisterDependencies(ServiceCollection services)
        {
            services.AddTransient(typeof(ILogger<>), typeof(Logger<>));
            services.AddTransient(typeof(IUsageLogger<>), typeof(UsageLogger<>));
            services.AddTransient<ISendingService, SendingService>();
        }
    }
}
