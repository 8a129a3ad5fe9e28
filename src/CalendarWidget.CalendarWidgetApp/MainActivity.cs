/*
 * Runs the app's launcher screen: it loads the main layout, wires click handlers for granting
 * permissions, pinning each of three widget kinds and copying the application id, and fills in
 * release, build and id text. OnCreate works in a fixed order: base setup, global exception
 * logging, Xamarin.Essentials init, creation of the reset event, view lookup, component setup,
 * then job scheduling. A permission request starts a separate activity for a result and suspends
 * on an AsyncAutoResetEvent. OnActivityResult releases that wait when it sees the matching request
 * code. The missing permissions are gathered from the configuration of every placed widget.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using CalendarWidget.ApplicationManager;
using CalendarWidget.CalendarWidgetApp.Activities;
using CalendarWidget.CalendarWidgetApp.ApplicationPermissions;
using CalendarWidget.CalendarWidgetApp.Agenda;
using CalendarWidget.CalendarWidgetApp.Calendar;
using CalendarWidget.CalendarWidgetApp.Purchases;
using CalendarWidget.CalendarWidgetApp.Reviews;
using CalendarWidget.CalendarWidgetApp.Widget;
using CalendarWidget.Logging.Abstractions;
using CalendarWidget.JobServices;
using Microsoft.Extensions.DependencyInjection;
using Nito.AsyncEx;
using Xamarin.Essentials;
using Exception = System.Exception;

namespace CalendarWidget.CalendarWidgetApp
{
    [Activity(Name = "com.belmevo.calendarwidgetapp.MainActivity", MainLauncher = true, Exported = true)]
    internal class MainActivity : BaseAppCompatActivity<MainActivity>
    {
        /// <summary>
        /// Resolved from the service provider on each access, so the static exception handlers can
        /// log without an activity instance.
        /// </summary>
        private static ILogger<MainActivity> StaticLogger => ApplicationConstants.ServiceProvider.GetRequiredService<ILogger<MainActivity>>();

        /// <summary>
        /// Created in OnCreate; RequestRequiredPermissions waits on it and OnActivityResult
        /// releases it.
        /// </summary>
        private AsyncAutoResetEvent _requestPermissionsResetEvent;
        /// <summary>
        /// Request code for the permission activity: the name's case-insensitive hash masked with
        /// 0xFFFF, which keeps it in 0 to 65535, the range Android activity request codes accept.
        /// </summary>
        private readonly int _requestPermissionsEventHandshake = nameof(_requestPermissionsEventHandshake).GetHashCode(StringComparison.OrdinalIgnoreCase) & 0xFFFF;

        /// <summary>
        /// These view properties are filled by InitializeComponents, and SetupComponents
        /// dereferences them with !, so lookup must run before setup.
        /// </summary>
        private View? AllowRequiredPermissionsContainer { get; set; }

        private View? UnsupportedWidgetPinFromAppContainer { get; set; }

        private View? AddWidgetsSection { get; set; }

        private View? AddCalendarWidgetContainer { get; set; }
        private View? AddAgendaWidgetContainer { get; set; }
        private View? AddCalendarWithAgendaWidgetContainer { get; set; }

        private TextView? ReleaseDateTextView { get; set; }

        private TextView? BuildVersionTextView { get; set; }

        private View? ApplicationIdContainer { get; set; }
        private TextView? ApplicationIdTextView { get; set; }

        protected override async void OnCreate(Bundle? savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            Title = Resources?.GetString(Resource.String.MainActivityTitle);

            // Handlers are removed before they are attached, so a recreated activity keeps one pair
            // and each error is logged once.
            AppDomain.CurrentDomain.UnhandledException -= CurrentDomainOnUnhandledException;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomainOnUnhandledException;
            TaskScheduler.UnobservedTaskException -= TaskSchedulerOnUnobservedTaskException;
            TaskScheduler.UnobservedTaskException += TaskSchedulerOnUnobservedTaskException;

            // Initializes Xamarin.Essentials, which ApplicationIdContainer_Click needs for
            // Clipboard.
            Platform.Init(this, savedInstanceState);
            _requestPermissionsResetEvent = new AsyncAutoResetEvent();

            SetContentView(Resource.Layout.main_activity);
            InitializeComponents();

            // SetupComponents only awaits an already completed task, so it finishes synchronously
            // and ScheduleJobs still runs before OnCreate returns.
            await SetupComponents();

            // Runs on every OnCreate, including each recreation of the activity.
            JobsScheduler.ScheduleJobs(this);
        }

        /// <summary>
        /// OnStart runs each time the activity becomes visible, so both fragment additions repeat
        /// on every return to the foreground. The reviews fragment is added only after the
        /// purchases call completes.
        /// </summary>
        protected override async void OnStart()
        {
            base.OnStart();

            await PurchasesFragment.AddToActivity(this, Resource.Id.PurchasesContainer);

            ReviewsFragment.AddToActivity(this, Resource.Id.ReviewsContainer);
        }

        /// <summary>
        /// FindViewById returns null for an id missing from main_activity, and the ! uses in
        /// SetupComponents would then throw.
        /// </summary>
        private void InitializeComponents()
        {
            AllowRequiredPermissionsContainer = FindViewById(Resource.Id.AllowRequiredPermissionsContainer);
            UnsupportedWidgetPinFromAppContainer = FindViewById(Resource.Id.UnsupportedWidgetPinFromAppContainer);

            AddWidgetsSection = FindViewById(Resource.Id.AddWidgetsSection);
            AddCalendarWidgetContainer = FindViewById(Resource.Id.AddCalendarWidgetContainer);
            AddAgendaWidgetContainer = FindViewById(Resource.Id.AddAgendaWidgetContainer);
            AddCalendarWithAgendaWidgetContainer = FindViewById(Resource.Id.AddCalendarWithAgendaWidgetContainer);

            ReleaseDateTextView = FindViewById<TextView>(Resource.Id.ReleaseDateTextView);
            BuildVersionTextView = FindViewById<TextView>(Resource.Id.BuildVersionTextView);

            ApplicationIdContainer = FindViewById(Resource.Id.ApplicationIdContainer);
            ApplicationIdTextView = FindViewById<TextView>(Resource.Id.ApplicationIdTextView);
        }

        private async Task SetupComponents()
        {
            // Setup Permissions if needed
            if (GetMissingPermissions().Any())
            {
                // The handler is attached only if something is missing at creation; otherwise the
                // row is hidden and never becomes clickable.
                AllowRequiredPermissionsContainer!.Click += async (_, _) =>
                {
                    await AllowRequiredPermissionsContainer_Click();
                };
            }
            else
            {
                AllowRequiredPermissionsContainer!.Visibility = ViewStates.Gone;
            }

            // Pinning is offered only when the launcher supports pin requests; otherwise the
            // section and its three rows are hidden and get no handlers.
            var appWidgetManager = Android.Appwidget.AppWidgetManager.GetInstance(this);

            if (appWidgetManager.IsRequestPinAppWidgetSupported)
            {
                UnsupportedWidgetPinFromAppContainer!.Visibility = ViewStates.Gone;

                AddCalendarWidgetContainer!.Click += async (_, _) =>
                {
                    await AddCalendarWidgetContainer_Click();
                };

                AddAgendaWidgetContainer!.Click += async (_, _) =>
                {
                    await AddAgendaWidgetContainer_Click();
                };

                AddCalendarWithAgendaWidgetContainer!.Click += async (_, _) =>
                {
                    await AddCalendarWithAgendaWidgetContainer_Click();
                };
            }
            else
            {
                AddWidgetsSection!.Visibility = ViewStates.Gone;
                AddCalendarWidgetContainer!.Visibility = ViewStates.Gone;
                AddAgendaWidgetContainer!.Visibility = ViewStates.Gone;
                AddCalendarWithAgendaWidgetContainer!.Visibility = ViewStates.Gone;
            }

            ApplicationIdContainer!.Click += async (_, _) =>
            {
                await ApplicationIdContainer_Click();
            };

            // Each resource format string receives one argument from ApplicationConstants.
            ReleaseDateTextView!.Text = string.Format(Resources!.GetString(Resource.String.ReleaseDateTextViewFormat), ApplicationConstants.ApplicationVersion);
            BuildVersionTextView!.Text = string.Format(Resources.GetString(Resource.String.BuildVersionTextViewFormat), ApplicationConstants.BuildVersion);
            ApplicationIdTextView!.Text = string.Format(Resources!.GetString(Resource.String.ApplicationIdTextViewFormat), ApplicationConstants.ApplicationCorrelationId);

            await Task.CompletedTask;
        }

        /// <summary>
        /// Each add handler first awaits the usage log entry and then asks WidgetManager to pin
        /// that widget type, so pinning waits on logging.
        /// </summary>
        private async Task AddCalendarWidgetContainer_Click()
        {
            await UsageLogger.AddActivityUserAction(nameof(AddCalendarWidgetContainer_Click));

            WidgetManager.AddWidget<Calendar.CalendarWidget>(this);
        }

        private async Task AddAgendaWidgetContainer_Click()
        {
            await UsageLogger.AddActivityUserAction(nameof(AddAgendaWidgetContainer_Click));

            WidgetManager.AddWidget<AgendaWidget>(this);
        }

        private async Task AddCalendarWithAgendaWidgetContainer_Click()
        {
            await UsageLogger.AddActivityUserAction(nameof(AddCalendarWithAgendaWidgetContainer_Click));

            WidgetManager.AddWidget<CalendarWithAgendaWidget>(this);
        }

        private async Task ApplicationIdContainer_Click()
        {
            // The copied text carries an "Application Id:" label ahead of the value, while the
            // toast text comes from a string resource.
            await Clipboard.SetTextAsync($"Application Id: {ApplicationConstants.ApplicationCorrelationId}");

            Toast.MakeText(this, Resources!.GetString(Resource.String.ClickToCopyApplicationIdSnackbarMessage), ToastLength.Long)?.Show();
        }

        private async Task AllowRequiredPermissionsContainer_Click()
        {
            // After the request the permissions container is hidden once nothing is missing.
            await RequestRequiredPermissions();

            // If the user grants only some permissions, the row stays visible and can be clicked
            // again to repeat the request.
            if (!GetMissingPermissions().Any())
            {
                AllowRequiredPermissionsContainer!.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Wraps the task error in an exception whose message is this handler's name, so the log
        /// shows which event caught it.
        /// </summary>
        private static void TaskSchedulerOnUnobservedTaskException(object? sender, UnobservedTaskExceptionEventArgs unobservedTaskExceptionEventArgs)
        {
            var exception = new Exception(nameof(TaskSchedulerOnUnobservedTaskException), unobservedTaskExceptionEventArgs.Exception);

            LogUnhandledException(exception);
        }

        private static void CurrentDomainOnUnhandledException(object? sender, UnhandledExceptionEventArgs unhandledExceptionEventArgs)
        {
            // An ExceptionObject that is not an Exception becomes a null inner exception, leaving
            // only the handler name in the message.
            var exception = new Exception(nameof(CurrentDomainOnUnhandledException), unhandledExceptionEventArgs.ExceptionObject as Exception);

            LogUnhandledException(exception);
        }

        internal static void LogUnhandledException(Exception exception)
        {
            // The message is the wrapper's message, so it reads "Unhandled Exception: " followed
            // by the name of the handler that caught the error.
            var message = $"Unhandled Exception: {exception.Message}";

            StaticLogger.LogError(message, exception, true);
        }

        public async Task RequestRequiredPermissions()
        {
            // Computed once. When nothing is missing, the method returns without starting an
            // activity, so the caller's follow-up check runs at once.
            var permissions = GetMissingPermissions().ToArray();

            if (!permissions.Any())
            {
                return;
            }

            // The using declaration disposes the managed Intent wrapper when the method ends,
            // after StartActivityForResult has passed the intent to Android.
            using var intent = RequestAccessActivity.CreateIntent(this, permissions);
            StartActivityForResult(intent, _requestPermissionsEventHandshake);

            // The wait ends only when OnActivityResult calls Set for the handshake code, so the
            // permission screen must always return a result for this task to finish.
            // ConfigureAwait(true) resumes on the UI thread, which AllowRequiredPermissionsContainer_Click
            // relies on when it hides the row afterwards.
            await _requestPermissionsResetEvent.WaitAsync().ConfigureAwait(true);

            // Logged only after the result for the handshake code has arrived.
            Logger.LogInfo("Configuration: Access rights request finished");
        }

        /// <summary>
        /// Collects the permissions each placed widget's configuration reports as missing. Distinct
        /// removes repeats, so two widgets missing the same permission yield one entry. With no
        /// widgets placed, the result is empty and no permission prompt is offered.
        /// </summary>
        private IReadOnlyCollection<Permission> GetMissingPermissions()
        {
            var allWidgetIds = AppWidgetService.GetAppWidgetIds(this);
            var permissions = new List<Permission>();
            foreach (var widgetId in allWidgetIds)
            {
                var widgetConfig = new WidgetConfiguration(widgetId);
                permissions.AddRange(widgetConfig.GetMissingPermissions());
            }

            return permissions.Distinct().ToList();
        }

        /// <summary>
        /// The result code is logged but ignored, so a cancelled or a successful permission screen
        /// both release the waiting request. Other request codes are only logged.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent? data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            Logger.LogInfo($"Configuration: Request is {requestCode}, Activity result is {resultCode}");

            if (requestCode == _requestPermissionsEventHandshake)
            {
                _requestPermissionsResetEvent.Set();
            }
        }
    }
}
