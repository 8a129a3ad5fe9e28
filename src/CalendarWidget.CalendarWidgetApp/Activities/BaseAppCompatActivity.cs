using AndroidX.AppCompat.App;
using CalendarWidget.ApplicationManager;
using CalendarWidget.DependencyInjections;
using CalendarWidget.Logging.Abstractions;
using Microsoft.Extensions.DependencyInjection;

namespace CalendarWidget.CalendarWidgetApp.Activities;

internal abstract class BaseAppCompatActivity<T> : AppCompatActivity
{
    /// <summary>
    /// An activity can be the first thing the app starts, so dependencies are registered here before
    /// any service lookup.
    /// </summary>
    protected BaseAppCompatActivity()
    {
        DependencyInjection.RegisterDependencies();
    }

    private ILogger<T>? _logger;
    protected ILogger<T> Logger => _logger ??= ApplicationConstants.ServiceProvider.GetRequiredService<ILogger<T>>();

    private IUsageLogger<T>? _usageLogger;
    protected IUsageLogger<T> UsageLogger => _usageLogger ??= ApplicationConstants.ServiceProvider.GetRequiredService<IUsageLogger<T>>();
}
