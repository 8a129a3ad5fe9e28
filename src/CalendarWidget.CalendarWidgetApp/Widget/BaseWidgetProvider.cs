/*
 * Drives a home-screen widget provider that turns each Android broadcast into per-widget work for
 * the receiver type T. OnReceive starts a six-second timeout timer, logs usage, and resolves which
 * widget ids to handle. For each id it sets a retry alarm, runs the overridable per-widget
 * OnReceive, then cancels that alarm. The timer, the shared cancellation source and the list of
 * tracing events connect the broadcast path to the timeout handler. That handler dumps the trace
 * and cancels the work still running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using Android.Appwidget;
using Android.Content;
using Android.Graphics;
using Android.Widget;
using CalendarWidget.ApplicationManager;
using CalendarWidget.CalendarWidgetApp.Alarm;
using CalendarWidget.CalendarWidgetApp.Intents;
using CalendarWidget.CalendarWidgetApp.Location;
using CalendarWidget.CalendarWidgetApp.Utils;
using CalendarWidget.DependencyInjections;
using CalendarWidget.Logging.Abstractions;
using Microsoft.Extensions.DependencyInjection;

namespace CalendarWidget.CalendarWidgetApp.Widget;

/// <summary>
/// One step of the trace kept per provider, serialized to JSON when a timeout or slow run is
/// reported.
/// </summary>
internal class TracingModel
{
    public string Action { get; set; }
    public DateTimeOffset ActionTime { get; set; }
    /// <summary>
    /// Milliseconds until the next event was recorded; the newest event keeps 0 until another one
    /// follows.
    /// </summary>
    public double ExecutionTime { get; set; }
}

/// <summary>
/// T is the broadcast receiver type used for component lookup, alarm targets, logger categories and
/// key prefixes.
/// </summary>
public abstract class BaseWidgetProvider<T> : AppWidgetProvider
{
    private readonly int _widgetContainerViewId;
    private readonly Type _broadcastReceiverType;
    /// <summary>
    /// Shared between the broadcast path and the timer's Elapsed handler, so every access locks the
    /// list itself.
    /// </summary>
    private readonly IList<TracingModel> _tracingEvents = new List<TracingModel>();
    /// <summary>
    /// Fires once per Start because AutoReset is false; its handler cancels _cts.
    /// </summary>
    private readonly System.Timers.Timer _timeoutTimer = new() { AutoReset = false };
    /// <summary>
    /// Single source for the provider's lifetime; once the timer cancels it, every later token
    /// check throws OperationCanceledException.
    /// </summary>
    private readonly CancellationTokenSource _cts = new();

    protected BaseWidgetProvider(int widgetContainerViewId)
    {
        // Runs before Logger or UsageLogger can be used, since both resolve lazily from
        // ApplicationConstants.ServiceProvider.
        DependencyInjection.RegisterDependencies();
        this._widgetContainerViewId = widgetContainerViewId;
        this._broadcastReceiverType = typeof(T);
    }

    public abstract RemoteViews BuildRemoteViews(Context context, int appWidgetId, CancellationToken token);

    protected abstract WidgetTypes GetWidgetType();

    protected ILogger<T> Logger => _logger ??= ApplicationConstants.ServiceProvider.GetRequiredService<ILogger<T>>();

    protected IUsageLogger<T> UsageLogger => _usageLogger ??= ApplicationConstants.ServiceProvider.GetRequiredService<IUsageLogger<T>>();

    /// <summary>
    /// CallerMemberName in GetKey yields "RetryAlarmKey", so the key is T's full name followed by
    /// ".RetryAlarmKey".
    /// </summary>
    protected string RetryAlarmKey { get => GetKey(); }
    private ILogger<T> _logger;
    private IUsageLogger<T> _usageLogger;

    protected void AddTracingEvent(string action)
    {
        var tracingModel = new TracingModel() { Action = action, ActionTime = DateTimeOffset.Now };

        // The timeout timer adds and reads events on a pool thread, so the list is locked.
        lock (_tracingEvents)
        {
            if (_tracingEvents.Any())
            {
                // Fills in the previous event's duration. For example, events at 12:00:00.1000 and
                // 12:00:00.3504 give 250.4 ms after rounding to one decimal.
                _tracingEvents.Last().ExecutionTime = Math.Round((tracingModel.ActionTime - _tracingEvents.Last().ActionTime).TotalMilliseconds, 1);
            }
            _tracingEvents.Add(tracingModel);
        }
    }

    private async Task AddWidgetsCountToUsageLogs(Context context, AppWidgetManager appWidgetManager)
    {
        // A null array from the manager skips logging; an empty array logs a count of "0".
        var widgetsCount = appWidgetManager.GetAppWidgetIds(Components.GetComponentName(context, typeof(T)))?.Length;
        if (widgetsCount is null)
        {
            return;
        }

        await this.UsageLogger.AddWidgetAction("Count", widgetsCount.Value.ToString());
    }

    /// <summary>
    /// Helper for subclasses: builds the views, applies the stored background, then pushes them to
    /// the manager for one widget.
    /// </summary>
    protected void UpdateWidget(Context context, AppWidgetManager appWidgetManager, int appWidgetId)
    {
        this.AddTracingEvent($"Processing UpdateWidget for widget id {appWidgetId}");
        var views = this.BuildRemoteViews(context, appWidgetId, this._cts.Token);
        ApplyConfiguration(appWidgetId, views);

        appWidgetManager.UpdateAppWidget(appWidgetId, views);
        this.Logger.LogInfo($"Update is done for widget {appWidgetId}");
    }

    /// <summary>
    /// Per-widget work is cancelled through _cts after 6 s. A warning with the full trace is logged
    /// only when the whole call exceeds 9 s.
    /// </summary>
    public override async void OnReceive(Context context, Intent intent)
    {
        this.AddTracingEvent("Action " + intent.Action + " received");
        var sw = new System.Diagnostics.Stopwatch();
        sw.Start();
        this._timeoutTimer.Interval = 6000;
        this._timeoutTimer.Elapsed += TimeoutTimerElapsed;
        this._timeoutTimer.Start();
        this.Logger.LogInfo("Received Action '" + intent.Action + "', from '" + intent.DataString + "'.");

        int[] appWidgetIds = null;
            
        var appWidgetManager = AppWidgetManager.GetInstance(context);
        if (appWidgetManager == null)
        {
            this.Logger.LogInfo("appWidgetManager is null");
            return;
        }

        // Runs before the try block, so an exception from usage logging is not caught or traced
        // here.
        await this.AddUsageLogging(context, appWidgetManager, intent.Action);

        try
        {
            base.OnReceive(context, intent);

            if (intent.Action == AppWidgetManager.ActionAppwidgetOptionsChanged)
            {
                // There is a bug where the first time the widget is configured, the widget lists are still not retrieved.
                Task.Run(async () => await Task.Delay(500, _cts.Token), _cts.Token).Wait(_cts.Token);
            }

            // Ids are looked up in order: the single id extra, then the "appWidgetIds" array, then
            // every widget of type T. The invalid id counts as no id.
            var extraWidgetId = intent.GetIntExtra(IntentExtraKeys.AppWidgetId, AppWidgetManager.InvalidAppwidgetId);
            if (extraWidgetId != AppWidgetManager.InvalidAppwidgetId)
            {
                appWidgetIds = new[] { extraWidgetId };
            }

            if (appWidgetIds == null || !appWidgetIds.Any())
            {
                appWidgetIds =
                    intent.GetIntArrayExtra("appWidgetIds");
            }

            if (appWidgetIds == null || !appWidgetIds.Any())
            {
                appWidgetIds = appWidgetManager.GetAppWidgetIds(Components.GetComponentName(context, typeof(T)));
            }

            if (appWidgetIds == null || !appWidgetIds.Any())
            {
                return;
            }

            // Only the update broadcast runs first-time setup; other actions go straight to
            // per-widget processing.
            if (intent.Action == AppWidgetManager.ActionAppwidgetUpdate)
            {
                this.InitialWidgetSetup(context, appWidgetManager, appWidgetIds);
            }
            
            this.AddTracingEvent("Widget ids: " + string.Join(", ", appWidgetIds) + ".");
            // All retry alarms are set before any widget is processed. If processing throws or
            // times out, the alarms of unfinished widgets stay set and fire 10 minutes later.
            foreach (var widgetId in appWidgetIds)
            {
                this.ScheduleRetryAlarm(context, widgetId);
            }

            foreach (var appWidgetId in appWidgetIds)
            {
                // Stops before the next widget once the timeout handler has cancelled the shared
                // source.
                this._cts.Token.ThrowIfCancellationRequested();
                var configuration = new WidgetConfiguration(appWidgetId);
                this.AddTracingEvent($"Processing widget id {appWidgetId} of type {configuration.WidgetType}");
                await this.OnReceive(context, intent, appWidgetManager, appWidgetId, _cts.Token);
                this.AddTracingEvent($"Finished processing widget id {appWidgetId}");
                // Reached only after the widget finished without an exception, so a failed widget
                // keeps its retry alarm.
                this.CancelRetryAlarm(context, appWidgetId);
            }
        }
        catch (OperationCanceledException)
        {
            this.Logger.LogInfo($"Timeout occurred. Total Time {sw.Elapsed.TotalSeconds:N3} s");
        }
        catch (Exception exception)
        {
            var message = $"Error has occurred during processing {intent.Action} action. {exception.Message}";
            this.AddTracingEvent($"{intent.Action}: {message}");
            this.Logger.LogError(message, exception, true);
        }
        finally
        {
            this.Logger.LogDebug("Finished Received Action '" + intent.Action + "' for widgets : " + (appWidgetIds == null || !appWidgetIds.Any() ? "null or empty " : string.Join(", ", appWidgetIds.Select(id => id.ToString()))));
            this.AddTracingEvent($"Action {intent.Action} finished");
            _timeoutTimer.Stop();
            sw.Stop();
            // A run between 6 and 9 s gets only the timer's warning; a run over 9 s gets this one
            // as well.
            if (sw.Elapsed > TimeSpan.FromSeconds(9))
            {
                lock (_tracingEvents)
                {
                    this.Logger.LogWarning($"Update of widgets {string.Join(", ", appWidgetIds ?? Array.Empty<int>())} took {sw.Elapsed.TotalSeconds:N3} s", new Exception(JsonSerializer.Serialize(this._tracingEvents)), true);
                }
            }
        }
    }

    /// <summary>
    /// Runs on a timer thread while the broadcast may still be working. It logs the trace collected
    /// so far and then cancels, so the logged list stops short of the cancellation.
    /// </summary>
    private void TimeoutTimerElapsed(object sender, ElapsedEventArgs e)
    {
        this.AddTracingEvent("Timer elapsed.");
        lock (_tracingEvents)
        {
            this.Logger.LogWarning("Timeout occurred", new Exception(JsonSerializer.Serialize(this._tracingEvents)), true);
        }
        _cts.Cancel(true);
    }

    /// <summary>
    /// Override point for per-widget handling. The base version only traces, skips a null action
    /// and checks the token; overrides receive the shared token.
    /// </summary>
    protected virtual async Task OnReceive(Context context, Intent intent, AppWidgetManager appWidgetManager, int appWidgetId, CancellationToken token)
    {
        this.AddTracingEvent($"Processing OnReceive for widget id {appWidgetId}");
        this.Logger.LogInfo($"Processing Received Action '{intent.Action}' in widget id {appWidgetId}.");

        if (intent.Action is null)
        {
            return;
        }

        token.ThrowIfCancellationRequested();
        await Task.CompletedTask;
    }

    /// <summary>
    /// Each id is handled on its own; an exception is logged and the loop moves to the next id.
    /// Widgets already marked as added are skipped, so setup and the "Added" log happen once per
    /// widget.
    /// </summary>
    private void InitialWidgetSetup(Context context, AppWidgetManager appWidgetManager, int[] appWidgetIds)
    {
        foreach (var appWidgetId in appWidgetIds)
        {
            try
            {
                var configuration = new WidgetConfiguration(appWidgetId);

                if (configuration.WidgetIsAdded)
                {
                    continue;
                }

                this.AddTracingEvent($"Initial setup for widget id {appWidgetId}");
                configuration.SetWidgetType(this.GetWidgetType());
                configuration.WidgetIsAdded = true;

                // The "Added" log is waited for, while the count log below runs without being
                // awaited.
                Task.Run(async () => await this.UsageLogger.AddWidgetAction("Added", typeof(T).FullName)).Wait();
                Task.Run(async () =>
                    {
                        await this.AddWidgetsCountToUsageLogs(context, appWidgetManager);
                    }
                );
            }
            catch (Exception exception)
            {
                var message = $"Error has occurred during processing {nameof(InitialWidgetSetup)}. AppWidgetId {appWidgetId}. {exception.Message}";
                this.Logger.LogError(message, exception, true);
            }
        }
    }

    /// <summary>
    /// Stops location updates for each removed widget before the base handler runs.
    /// </summary>
    public override void OnDeleted(Context context, int[] appWidgetIds)
    {
        foreach (var appWidgetId in appWidgetIds)
        {
            this.Logger.LogInfo($"Processing Received Action OnDelete in widget id {appWidgetId}.");
            LocationService.UnRegisterLocationUpdates<T>(typeof(T), context, appWidgetId, this.Logger);
        }
        base.OnDeleted(context, appWidgetIds);
    }
    
    private void ScheduleRetryAlarm(Context context, int appWidgetId)
    {
        // Each broadcast moves the alarm to 10 minutes after now, for the same key and widget id.
        var timeOffset = DateTimeOffset.Now.Add(TimeSpan.FromMinutes(10));
        AlarmService.SetAlarm<T>(context, _logger, this._broadcastReceiverType, timeOffset, this.RetryAlarmKey, appWidgetId);
    }

    private void CancelRetryAlarm(Context context, int appWidgetId)
    {
        AlarmService.CancelAlarm<T>(context, _logger, this._broadcastReceiverType, this.RetryAlarmKey, appWidgetId);
    }

    private async Task AddUsageLogging(Context context, AppWidgetManager appWidgetManager, string action)
    {
        var systemActions = new[] { "android.appwidget.action.", "android.intent.action." };
        // The first entry depends on T, for example "MyApp.MyReceiver.RetryAlarmKey". An action
        // such as "CalendarWidget...RetryAlarmKey" is classed as system.
        var customSystemActions = new[] { this.RetryAlarmKey, "MidnightAlarmKey", "Midnight1HourAlarmKey", "Midnight2HoursAlarmKey", "NextEventToggleAlarmKey" };
        // An action counts as system when it has an Android appwidget or intent prefix, or when it
        // starts with "CalendarWidget" and contains one of the alarm keys. All other actions, and
        // a missing one, are logged as user actions.
        var isSystemAction = systemActions.Any(prefix => action?.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) == true)
                             || customSystemActions.Any(alarmKey => action?.StartsWith("CalendarWidget") == true && action.Contains(alarmKey, StringComparison.OrdinalIgnoreCase));

        if (isSystemAction)
        {
            await this.UsageLogger.AddWidgetSystemAction(action);
        }
        else
        {
            await this.UsageLogger.AddWidgetUserAction(action);
        }

        // Deletion also records the widget type and a fresh count of remaining widgets.
        if (action == AppWidgetManager.ActionAppwidgetDeleted)
        {
            await this.UsageLogger.AddWidgetAction("Deleted", typeof(T).FullName);
            await AddWidgetsCountToUsageLogs(context, appWidgetManager);
        }
    }
        
    private void ApplyConfiguration(int appWidgetId, RemoteViews remoteViews)
    {
        var widgetConfiguration = new WidgetConfiguration(appWidgetId);

        // Background color
        var backgroundColor = widgetConfiguration.WidgetStyle.BackgroundColorEnabled ? widgetConfiguration.WidgetStyle.BackgroundColor : Color.Transparent.ToArgb();
        // RemoteViews calls setBackgroundColor by name on the container view given to the
        // constructor.
        remoteViews.SetInt(this._widgetContainerViewId, "setBackgroundColor", backgroundColor);
    }

    private string GetKey([CallerMemberName] string key = "")
    {
        // Prefixes the caller's name with T's full name, keeping keys from different receiver
        // types apart.
        return this._broadcastReceiverType.FullName + "." + key;
    }

    #region IDisposable

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
        // Disposed after the base type; a timer firing afterwards would find the source disposed.
        this._cts.Dispose();
    }

    #endregion
}
