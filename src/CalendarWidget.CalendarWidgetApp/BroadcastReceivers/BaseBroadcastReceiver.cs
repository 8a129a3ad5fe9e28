/*
 * Base for broadcast receivers that registers the app's dependencies when constructed. It exposes
 * a logger and a usage logger typed by T, each resolved from the application service provider on
 * first use and cached per instance.
 */
using Android.Content;
using CalendarWidget.ApplicationManager;
using CalendarWidget.DependencyInjections;
using CalendarWidget.Logging.Abstractions;
using Microsoft.Extensions.DependencyInjection;

namespace CalendarWidget.CalendarWidgetApp.BroadcastReceivers;

internal abstract class BaseBroadcastReceiver<T> : BroadcastReceiver
{
    protected BaseBroadcastReceiver()
    {
        DependencyInjection.RegisterDependencies();
    }

    private ILogger<T>? _logger;
    protected ILogger<T> Logger => _logger ??= ApplicationConstants.ServiceProvider.GetRequiredService<ILogger<T>>();

    private IUsageLogger<T>? _usageLogger;
    protected IUsageLogger<T> UsageLogger => _usageLogger ??= ApplicationConstants.ServiceProvider.GetRequiredService<IUsageLogger<T>>();
}
