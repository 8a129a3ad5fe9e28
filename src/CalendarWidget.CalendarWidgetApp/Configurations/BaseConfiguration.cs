using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using CalendarWidget.ApplicationManager;
using CalendarWidget.Logging.Abstractions;
using Microsoft.Extensions.DependencyInjection;

namespace CalendarWidget.CalendarWidgetApp.Configurations;

/// <summary>
/// Base of the per-widget settings: keeps the widget id and reports each changed value as a
/// configuration usage action.
/// </summary>
public abstract class BaseConfiguration<T>
{
    protected readonly int _appWidgetId;

    /// <summary>
    /// Private and resolved on first use, so JSON (de)serialization of the settings never sees it.
    /// </summary>
    private IUsageLogger<T>? _usageLogger;
    private IUsageLogger<T> UsageLogger => _usageLogger ??= ApplicationConstants.ServiceProvider.GetRequiredService<IUsageLogger<T>>();

    protected BaseConfiguration(int appWidgetId)
    {
        _appWidgetId = appWidgetId;
    }

    protected void LogIfPropertyChanged<TValue>(TValue oldValue, TValue newValue, [CallerMemberName] string propertyName = "")
    {
        if (EqualityComparer<TValue>.Default.Equals(oldValue, newValue))
            return;

        UsageLogger.AddConfigurationAction("Change", propertyName, newValue?.ToString());
    }

    /// <summary>
    /// Compares element by element; a null collection counts as empty.
    /// </summary>
    protected void LogIfCollectionChanged<TItem>(IReadOnlyCollection<TItem> oldValue, IReadOnlyCollection<TItem> newValue, [CallerMemberName] string propertyName = "")
    {
        var oldItems = oldValue ?? new List<TItem>();
        var newItems = newValue ?? new List<TItem>();
        if (oldItems.SequenceEqual(newItems))
            return;

        UsageLogger.AddConfigurationAction("Change", propertyName, string.Join(",", newItems));
    }
}
