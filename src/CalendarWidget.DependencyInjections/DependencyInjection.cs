using CalendarWidget.ApplicationManager;
using Microsoft.Extensions.DependencyInjection;

namespace CalendarWidget.DependencyInjections
{
    /// <summary>
    /// The composition root. Every receiver, service, job and activity calls it on construction;
    /// only the first call builds the provider.
    /// </summary>
    public static class DependencyInjection
    {
        public static void RegisterDependencies()
        {
            if (ApplicationConstants.ServiceProvider != null)
            {
                return;
            }

            var services = new ServiceCollection();
            Logging.DependencyInjection.RegisterDependencies(services);
            Repository.DependencyInjection.RegisterDependencies(services);
            // SendingService resolves IHttpClientFactory.
            services.AddHttpClient();

            ApplicationConstants.ServiceProvider = services.BuildServiceProvider();
        }
    }
}
