/*
 * Runs the settings screen for one app widget, whose id comes from the launching intent. OnCreate
 * creates a WidgetConfiguration for that id and requests each missing permission in turn. It then
 * either wires up the settings rows or, when ShouldShowConfiguration is false, sets it to true and
 * returns an OK result at once. Each row opens another activity carrying the widget id, and after
 * each change the widget is refreshed by pushing an empty options bundle. Permission requests run
 * one at a time through an AsyncAutoResetEvent: RequestPermissions starts the request activity
 * with a fixed request code and waits until OnActivityResult sees that code. Pro-feature gating is
 * applied once in OnCreate and again on change notifications, which arrive only while the activity
 * is resumed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Appwidget;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using CalendarWidget.Logging;
using CalendarWidget.Logging.Abstractions;
using CalendarWidget.CalendarWidgetApp.Activities;
using CalendarWidget.CalendarWidgetApp.Agenda;
using CalendarWidget.CalendarWidgetApp.Calendar;
using CalendarWidget.CalendarWidgetApp.Intents;
using CalendarWidget.CalendarWidgetApp.Purchases;
using CalendarWidget.CalendarWidgetApp.Reviews;
using CalendarWidget.CalendarWidgetApp.Themes;
using CalendarWidget.CalendarWidgetApp.Widget;
using CalendarWidget.JobServices;
using Nito.AsyncEx;

namespace CalendarWidget.CalendarWidgetApp.Widget;

[Activity(
    Name = "com.belmevo.calendarwidgetapp.WidgetConfigurationActivity",
    Exported = true),
IntentFilter(new[] { AppWidgetManager.ActionAppwidgetConfigure })]
internal class WidgetConfigurationActivity : BaseAppCompatActivity<WidgetConfigurationActivity>, CalendarsSelectionDialog.INoticeDialogListener, IPurchaseProFeaturesEnabledChangedSubscriber
{
    // Created in OnCreate only after a valid widget id is found. Each Set in OnActivityResult
    // releases one waiting permission request.
    private AsyncAutoResetEvent? _asyncEvent;
    // A constant request code derived from a fixed string and masked to 0..65535, the range
    // AppCompat activities accept for request codes. Only results carrying this code release the
    // waiting request.
    private readonly int _asyncEventHandshake = "_asyncEventHandshake".GetHashCode(StringComparison.Ordinal) & 0xFFFF;
    private int _appWidgetId;
    private WidgetConfiguration? _appWidgetConfiguration;
    // Fetched anew on every access. When it is null, UpdateWidget does nothing.
    private AppWidgetManager? AppWidgetManagerInstance => AppWidgetManager.GetInstance(this);
    private View? ThemesContainer { get; set; }
    private View? CalendarSelectionContainer { get; set; }
    private TextView? CalendarSelectionDescription { get; set; }
    private View? StyleConfigurationContainer { get; set; }
    private View? CalendarComponentConfigurationContainer { get; set; }
    private View? AgendaComponentConfigurationContainer { get; set; }
    private View? ImportExportSettingsContainer { get; set; }
    private View? AllowRequiredPermissionsContainer { get; set; }
    // Rows that require the paid version. The same array is applied in OnCreate and again in
    // OnChanged.
    private readonly PaidVersionEnabler.RequirePaidVersionComponentModel[] _requireProComponents = {
        new(Resource.Id.ImportExportSettingsContainer, Resource.Id.ImportExportSettingsContainer, Resource.Id.ImportExportSettingsProFeatureIcon),
    };

    protected override async void OnCreate(Bundle? savedInstanceState)
    {
        Title = Resources!.GetString(Resource.String.Action_AppWidgetSettings);

        base.OnCreate(savedInstanceState);

        // Xamarin.Essentials must be initialized with this activity before its APIs are used,
        // including the Preferences behind WidgetDataManager and the permission forwarding below.
        Xamarin.Essentials.Platform.Init(this, savedInstanceState);

        // The layout must be set before InitializeComponents, or every FindViewById lookup returns
        // null.
        SetContentView(Resource.Layout.ActivityMainConfiguration);

        InitializeComponents();

        // A launch without a widget id yields the invalid id, which closes the screen before any
        // configuration is created.
        _appWidgetId = Intent?.GetIntExtra("appWidgetId", AppWidgetManager.InvalidAppwidgetId) ?? AppWidgetManager.InvalidAppwidgetId;

        if (_appWidgetId == AppWidgetManager.InvalidAppwidgetId)
        {
            Finish();
            return;
        }

        Logger.LogInfo($"Creating Configuration activity for widget {_appWidgetId}");

        // Both fields are set before the permission round, which reads the configuration and waits
        // on the event.
        _asyncEvent = new AsyncAutoResetEvent();
        _appWidgetConfiguration = new WidgetConfiguration(_appWidgetId);

        // Resumes on the UI thread, so the view setup that follows touches views from the correct
        // thread.
        await RequestMissingPermissions().ConfigureAwait(true);

        if (_appWidgetConfiguration.ShouldShowConfiguration)
        {
            SetupComponents();
            await PaidVersionEnabler.SetRequireProVersion(this, _requireProComponents).ConfigureAwait(true);
        }
        else
        {
            // Switched back on, so the next launch for this widget shows the settings; this pass
            // only confirms the widget and closes.
            _appWidgetConfiguration.ShouldShowConfiguration = true;
            SetOkResult();
            return;
        }

        Logger.LogInfo($"Created Configuration activity for widget {_appWidgetId}");

        // Reached only when the settings screen was shown; the early-return paths schedule no
        // jobs.
        JobsScheduler.ScheduleJobs(this);
    }

    protected override async void OnStart()
    {
        base.OnStart();
        // The purchases fragment is added before the reviews fragment, on every start.
        await PurchasesFragment.AddToActivity(this, Resource.Id.PurchasesFragmentContainer).ConfigureAwait(true);
        ReviewsFragment.AddToActivity(this, Resource.Id.ReviewFragmentContainer);
    }

    protected override void OnResume()
    {
        // The subscription lasts only while the activity is resumed; OnPause removes it, so a
        // paused screen gets no OnChanged calls.
        PurchasedProducts.ProFeatureEnabledChangedSubscribers.Add(this);
        base.OnResume();
    }

    protected override void OnPause()
    {
        base.OnPause();
        PurchasedProducts.ProFeatureEnabledChangedSubscribers.Remove(this);
    }

    void IPurchaseProFeaturesEnabledChangedSubscriber.OnChanged()
    {
        // Re-applies the pro gating on a pool thread and blocks the caller until it finishes. A
        // failure surfaces from Wait as an AggregateException.
        Task.Run(async () =>
        {
            await PaidVersionEnabler.SetRequireProVersion(this, _requireProComponents).ConfigureAwait(true);
        }).Wait();
    }

    // Stores the row views once. Later code dereferences them with !, so every id must exist in
    // the layout.
    private void InitializeComponents()
    {
        CalendarSelectionContainer = FindViewById(Resource.Id.CalendarSelectionContainer);
        CalendarSelectionDescription = FindViewById<TextView>(Resource.Id.CalendarSelectionSubTitle);
        ThemesContainer = FindViewById(Resource.Id.ThemesContainer);
        StyleConfigurationContainer = FindViewById(Resource.Id.GeneralStyleSettingsContainer);
        CalendarComponentConfigurationContainer = FindViewById(Resource.Id.CalendarComponentConfigurationContainer);
        AgendaComponentConfigurationContainer = FindViewById(Resource.Id.AgendaComponentConfigurationContainer);
        ImportExportSettingsContainer = FindViewById(Resource.Id.ImportExportSettingsContainer);
        AllowRequiredPermissionsContainer = FindViewById(Resource.Id.AllowRequiredPermissionsContainer);
    }

    // Called once, from OnCreate, so each row gets exactly one click handler. The calendar and
    // agenda rows are hidden unless the widget type includes that part, and CalendarWithAgenda
    // shows both.
    private void SetupComponents()
    {
        CalendarSelectionContainer!.Click += async (_, _) => { await CalendarSelectionContainer_Click().ConfigureAwait(true); };
        SetSelectedCalendarsText();
        ThemesContainer!.Click += async (_, _) => { await ThemesContainer_Click().ConfigureAwait(true); };
        StyleConfigurationContainer!.Click += async (_, _) => { await StyleConfigurationContainer_Click().ConfigureAwait(true); };

        if (_appWidgetConfiguration!.WidgetType.HasCalendar())
        {
            CalendarComponentConfigurationContainer!.Click += async (_, _) => { await CalendarComponentConfigurationContainer_Click().ConfigureAwait(true); };
        }
        else
        {
            CalendarComponentConfigurationContainer!.Visibility = ViewStates.Gone;
        }

        if (_appWidgetConfiguration!.WidgetType.HasAgenda())
        {
            AgendaComponentConfigurationContainer!.Click += async (_, _) => { await AgendaComponentConfigurationContainer_Click().ConfigureAwait(true); };
        }
        else
        {
            AgendaComponentConfigurationContainer!.Visibility = ViewStates.Gone;
        }

        ImportExportSettingsContainer!.Click += async (_, _) => { await ImportExportSettingsContainer_Click().ConfigureAwait(true); };

        // Checked once, after the first permission round, so a row shown here stays visible after
        // later grants.
        if (_appWidgetConfiguration.GetMissingPermissions().Any())
        {
            AllowRequiredPermissionsContainer!.Click += async (_, _) => { await AllowRequiredPermissionsContainer_Click().ConfigureAwait(true); };
        }
        else
        {
            AllowRequiredPermissionsContainer!.Visibility = ViewStates.Gone;
        }
    }

    // Like the other row handlers, it records the user action before opening the target activity.
    // The target gets the widget id under IntentExtraKeys.AppWidgetId.
    private async Task ThemesContainer_Click()
    {
        await UsageLogger.AddActivityUserAction(nameof(ThemesContainer_Click)).ConfigureAwait(true);

        using var intent = new Intent(this, typeof(ThemesActivity));
        intent.PutExtra(IntentExtraKeys.AppWidgetId, _appWidgetId);
        StartActivity(intent);
    }

    private async Task StyleConfigurationContainer_Click()
    {
        await UsageLogger.AddActivityUserAction(nameof(StyleConfigurationContainer_Click)).ConfigureAwait(true);

        using var intent = new Intent(this, typeof(WidgetStyleConfigurationActivity));
        intent.PutExtra(IntentExtraKeys.AppWidgetId, _appWidgetId);
        StartActivity(intent);
    }

    private async Task CalendarComponentConfigurationContainer_Click()
    {
        await UsageLogger.AddActivityUserAction(nameof(CalendarComponentConfigurationContainer_Click)).ConfigureAwait(true);

        using var intent = new Intent(this, typeof(CalendarComponentConfigurationActivity));
        intent.PutExtra(IntentExtraKeys.AppWidgetId, _appWidgetId);
        StartActivity(intent);
    }

    private async Task AgendaComponentConfigurationContainer_Click()
    {
        await UsageLogger.AddActivityUserAction(nameof(AgendaComponentConfigurationContainer_Click)).ConfigureAwait(true);

        using var intent = new Intent(this, typeof(AgendaComponentConfigurationActivity));
        intent.PutExtra(IntentExtraKeys.AppWidgetId, _appWidgetId);
        StartActivity(intent);
    }

    // Reacting on Permission is handled here
    public override void OnRequestPermissionsResult(int requestCode, string[]? permissions, [GeneratedEnum] Android.Content.PM.Permission[]? grantResults)
    {
        // Forwarded first, so pending Xamarin.Essentials permission requests complete before the
        // result is logged.
        Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions!, grantResults!);

        base.OnRequestPermissionsResult(requestCode, permissions, grantResults);

        if (permissions!.Length == 0)
        {
            Logger.LogInfo("No permission results");
            return;
        }

        var permissionsResult = "Request Permissions result: ";
        // Pairs names with results by index, which assumes both arrays have the same length.
        // Example: one calendar-read permission that was granted adds
        // "android.permission.READ_CALENDAR Granted; ".
        for (var i = 0; i < permissions.Length; i++)
        {
            permissionsResult += $"{permissions[i]} {grantResults![i]}; ";
        }

        Logger.LogInfo(permissionsResult);
    }

    private async Task ImportExportSettingsContainer_Click()
    {
        // The intent is created before the logging call here, but the outcome matches the other
        // rows.
        using var intent = new Intent(this, typeof(ImportExportSettingsActivity));
        await UsageLogger.AddActivityUserAction(nameof(ImportExportSettingsContainer_Click)).ConfigureAwait(true);
        intent.PutExtra(IntentExtraKeys.AppWidgetId, _appWidgetId);
        StartActivity(intent);
    }

    private async Task AllowRequiredPermissionsContainer_Click()
    {
        await UsageLogger.AddActivityUserAction(nameof(AllowRequiredPermissionsContainer_Click)).ConfigureAwait(true);

        // Repeats the same sequential permission round that OnCreate runs, then refreshes the
        // widget once more.
        await RequestMissingPermissions().ConfigureAwait(true);

        UpdateWidget();
    }

    private async Task RequestMissingPermissions()
    {
        var missingPermissions = _appWidgetConfiguration!.GetMissingPermissions();

        // Each request is awaited before the next one starts, so at most one request activity is
        // pending. That keeps the single auto-reset event matched to the right result.
        foreach (var permission in missingPermissions)
        {
            await RequestPermissions(permission).ConfigureAwait(true);
        }
    }

    public async Task RequestPermissions(ApplicationPermissions.Permission permission)
    {
        // Already-granted permissions return at once, without opening any activity or refreshing
        // the widget.
        if (await ApplicationPermissions.PermissionsService.IsPermissionGrantedAsync(permission))
        {
            return;
        }

        using var intent = ApplicationPermissions.RequestAccessActivity.CreateIntent(this, permission, _appWidgetId);

        // Starts the request screen with the handshake code, then waits until OnActivityResult
        // releases the event with that code.
        StartActivityForResult(intent, _asyncEventHandshake);
        await _asyncEvent!.WaitAsync().ConfigureAwait(true);

        Logger.LogInfo("Configuration: Access rights request finished");

        UpdateWidget();
    }

    protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent? data)
    {
        base.OnActivityResult(requestCode, resultCode, data);

        Logger.LogInfo($"Configuration: Request is {requestCode}, Activity result is {resultCode}");

        // The result code is not inspected, so a cancelled request releases the wait just like an
        // accepted one.
        if (requestCode == _asyncEventHandshake)
        {
            _asyncEvent!.Set();
        }
    }

    private async Task CalendarSelectionContainer_Click()
    {
        await UsageLogger.AddActivityUserAction(nameof(CalendarSelectionContainer_Click)).ConfigureAwait(true);

        // The dialog starts from the current selection and reports back through OnReturnValue. Its
        // tag is made from the widget id.
        var calendarsSelectionDialog = new CalendarsSelectionDialog(_appWidgetConfiguration!.SelectedCalendars!);

        try
        {
            calendarsSelectionDialog.Show(SupportFragmentManager, CalendarsSelectionDialog.GetTag(_appWidgetId));
        }
        catch (Exception ex)
        {
            // A failure to show, for example when the fragment manager is already destroyed, is
            // logged along with that state. The click then does nothing.
            Logger.LogError($"Cannot show Calendar selection. SupportFragmentManager is destroyed {SupportFragmentManager.IsDestroyed}.", ex, true);
        }
    }

    public void OnReturnValue(IReadOnlyCollection<long> selectedCalendars)
    {
        // The new selection replaces the stored one. The label and the widget are then refreshed
        // so they match it.
        _appWidgetConfiguration!.SelectedCalendars = selectedCalendars;
        SetSelectedCalendarsText();

        UpdateWidget();
    }

    private void SetOkResult()
    {
        // Configuration activities must return Ok with the widget id in the result intent; the
        // widget is refreshed before the screen closes.
        var resultValue = new Intent();
        resultValue.PutExtra(AppWidgetManager.ExtraAppwidgetId, _appWidgetId);
        SetResult(Result.Ok, resultValue);

        UpdateWidget();

        Finish();
    }

    private void SetSelectedCalendarsText()
    {
        var calendarsCount = _appWidgetConfiguration!.SelectedCalendars?.Count ?? 0;
        // A count of 0, including a null selection, shows the "none" text. Otherwise the count
        // picks the plural form and is also its format argument, so 3 gives the three-calendar
        // form filled with 3.
        CalendarSelectionDescription!.Text = calendarsCount == 0 ? Resources!.GetString(Resource.String.CalendarNone) : Resources!.GetQuantityString(Resource.Plurals.CalendarSelected, calendarsCount, calendarsCount);
    }

    private void UpdateWidget()
    {
        // An empty bundle serves only as a refresh signal: updating the options makes the widget
        // provider receive its options-changed callback.
        var extras = new Bundle();
        AppWidgetManagerInstance?.UpdateAppWidgetOptions(_appWidgetId, extras);
    }
}
