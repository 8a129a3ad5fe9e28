using Android.Widget;
using CalendarWidget.ApplicationManager;
using CalendarWidget.Logging.Abstractions;
using Microsoft.Extensions.DependencyInjection;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace CalendarWidget.CalendarWidgetApp.Fragments;

internal abstract class BaseFragment<T> : Fragment
{
    // The hosting activity has registered the dependencies before any fragment is added.
    private ILogger<T>? _logger;
    protected ILogger<T> Logger => _logger ??= ApplicationConstants.ServiceProvider.GetRequiredService<ILogger<T>>();

    private IUsageLogger<T>? _usageLogger;
    protected IUsageLogger<T> UsageLogger => _usageLogger ??= ApplicationConstants.ServiceProvider.GetRequiredService<IUsageLogger<T>>();

    /// <summary>
    /// Callers may run off the UI thread, so the toast is posted there; nothing is shown once the
    /// fragment has no activity.
    /// </summary>
    protected void ShowToastOnUi(int stringResourceId, string suffix = "")
    {
        var activity = Activity;
        activity?.RunOnUiThread(() =>
        {
            Toast.MakeText(activity, activity.Resources?.GetString(stringResourceId) + suffix, ToastLength.Long)?.Show();
        });
    }
}
