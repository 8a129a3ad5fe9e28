/*
 * Lets the user edit the calendar settings of one widget: first day of week, the year-month
 * heading pattern, week numbers, weekend days and a sun option. OnCreate reads the widget id from
 * the launching intent, loads that widget's WidgetConfiguration, builds the two single-choice
 * dialogs, wires the view events and then applies paid-version gating to the sun option. Each
 * accepted change sets a property on the shared _calendarComponentConfiguration, refreshes its
 * description and calls UpdateWidget. Enabling the sun option runs a chain of modal dialogs and a
 * permission request, and one AsyncAutoResetEvent paces that chain: dialog buttons and
 * OnActivityResult set it. While resumed, the activity listens for subscription changes and
 * re-applies the gating.
 */
using Android.Appwidget;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using CalendarWidget.CalendarWidgetApp.Activities;
using CalendarWidget.CalendarWidgetApp.ApplicationPermissions;
using CalendarWidget.CalendarWidgetApp.Dialogs;
using CalendarWidget.CalendarWidgetApp.Intents;
using CalendarWidget.CalendarWidgetApp.Location;
using CalendarWidget.CalendarWidgetApp.Localization;
using CalendarWidget.CalendarWidgetApp.Purchases;
using CalendarWidget.CalendarWidgetApp.Widget;
using Nito.AsyncEx;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace CalendarWidget.CalendarWidgetApp.Calendar
{
    [Activity(Label = "CalendarComponentConfiguration", Exported = true, Name = "com.belmevo.calendarwidgetapp.CalendarComponentConfigurationActivity")]
    internal sealed class CalendarComponentConfigurationActivity : BaseAppCompatActivity<CalendarComponentConfigurationActivity>, IHasActiveSubscriptionsChangedSubscriber
    {
        /// <summary>
        /// Widget being configured, taken from the launching intent in OnCreate; UpdateWidget and
        /// the location registration calls both target this id.
        /// </summary>
        private int _appWidgetId;
        /// <summary>
        /// Kept so the sun flow can read WidgetType when it registers or unregisters location
        /// updates.
        /// </summary>
        private WidgetConfiguration? _appWidgetConfiguration;
        /// <summary>
        /// Null until OnCreate has passed the widget-id check, which is why later handlers use the
        /// null-forgiving operator on it.
        /// </summary>
        private CalendarComponentConfiguration? _calendarComponentConfiguration;
        /// <summary>
        /// One auto-reset event serves every wait in the sun flow and in RequestPermissions. Each
        /// Set releases a single waiter and resets, so the waits must run one after another. A Set
        /// with no waiter leaves the event signaled, so the next WaitAsync returns at once.
        /// </summary>
        private AsyncAutoResetEvent _asyncEvent;
        /// <summary>
        /// Request code for the access activity. The mask keeps only the low 16 bits, giving 0 to
        /// 65535, the range FragmentActivity-based activities accept for request codes. String
        /// hashing in .NET can differ between processes, but the value stays fixed for this
        /// instance.
        /// </summary>
        private readonly int _asyncEventHandshake = "_asyncEventHandshake".GetHashCode(StringComparison.Ordinal) & 0xFFFF;
        /// <summary>
        /// Monday-first list of days. A position here is also the item position in the weekend
        /// dialog and the index into _selectedWeekendDays.
        /// </summary>
        private (DayOfWeek, string)[] _daysOfWeek;
        private SingleChoiceDialog<int> _firstDayOfWeekDialog;
        /// <summary>
        /// Working copy of the weekend checkboxes. It is rebuilt each time the dialog opens and
        /// written to the configuration only on Save.
        /// </summary>
        private bool[] _selectedWeekendDays;
        private static CultureInfo CurrentUiCulture => Cultures.CurrentUiCulture;

        private LinearLayout FirstDayOfWeekContainer { get; set; }
        private TextView FirstDayOfWeekDescription { get; set; }
        private LinearLayout YearMonthPatternContainer { get; set; }
        private TextView YearMonthPatternDescription { get; set; }
        private SingleChoiceDialog<string> _yearMonthPatternDialog;
        private CheckBox ShowWeekNumbersCheckBox { get; set; }
        private LinearLayout WeekendDaysContainer { get; set; }
        private TextView WeekendDaysDescription { get; set; }
        private CheckBox ShowSunCheckBox { get; set; }

        /// <summary>
        /// The sun option is the one paid feature here. The model names its container, its checkbox
        /// and its subscription marker view, and PaidVersionEnabler uses it to gate them.
        /// </summary>
        private readonly PaidVersionEnabler.RequirePaidVersionComponentModel[] _requireSubscriptionComponents = new PaidVersionEnabler.RequirePaidVersionComponentModel[]
        {
            new PaidVersionEnabler.RequirePaidVersionComponentModel(Resource.Id.calendarComponentConfiguration_showSun_container, Resource.Id.calendarComponentConfiguration_showSun, Resource.Id.calendarComponentConfiguration_showSun_requireSubscription)
        };


        protected override async void OnCreate(Bundle? savedInstanceState)
        {
            // Title is assigned before base.OnCreate runs.
            Title = Resources!.GetString(Resource.String.calendarComponentConfiguration_label)!;
            base.OnCreate(savedInstanceState);

            _asyncEvent = new AsyncAutoResetEvent(false);

            // The value -1 stands for "follow the system" and is labelled with the system's first
            // day. The other entries carry the DayOfWeek number (Saturday 6, Sunday 0, Monday 1).
            // The dialog preselects the entry matching the stored FirstDayOfWeek.
            var firstDayOfWeekList = new[]
            {
                (-1, $"{Resources.GetString(Resource.String.option_system)}: {CurrentUiCulture.DateTimeFormat.GetDayName(CalendarService.SystemFirstDayOfWeek)}"),
                ((int)DayOfWeek.Saturday, CurrentUiCulture.DateTimeFormat.GetDayName(DayOfWeek.Saturday)),
                ((int)DayOfWeek.Sunday, CurrentUiCulture.DateTimeFormat.GetDayName(DayOfWeek.Sunday)),
                ((int)DayOfWeek.Monday, CurrentUiCulture.DateTimeFormat.GetDayName(DayOfWeek.Monday)),
            };

            _daysOfWeek = new[]
            {
                (DayOfWeek.Monday, CurrentUiCulture.DateTimeFormat.GetDayName(DayOfWeek.Monday)),
                (DayOfWeek.Tuesday, CurrentUiCulture.DateTimeFormat.GetDayName(DayOfWeek.Tuesday)),
                (DayOfWeek.Wednesday, CurrentUiCulture.DateTimeFormat.GetDayName(DayOfWeek.Wednesday)),
                (DayOfWeek.Thursday, CurrentUiCulture.DateTimeFormat.GetDayName(DayOfWeek.Thursday)),
                (DayOfWeek.Friday, CurrentUiCulture.DateTimeFormat.GetDayName(DayOfWeek.Friday)),
                (DayOfWeek.Saturday, CurrentUiCulture.DateTimeFormat.GetDayName(DayOfWeek.Saturday)),
                (DayOfWeek.Sunday, CurrentUiCulture.DateTimeFormat.GetDayName(DayOfWeek.Sunday)),
            };

            // Each pattern is previewed on the current moment, so "MM.yyyy" shows a two-digit
            // month, a dot and a four-digit year. The key "System Pattern" is a marker that
            // SetYearMonthPatternDescription compares against.
            var now = DateTimeOffset.Now;
            var yearMonthPatternList = new[]
            {
                ("System Pattern", $"{Resources.GetString(Resource.String.option_system)}: {now.ToString(CurrentUiCulture.DateTimeFormat.YearMonthPattern, CurrentUiCulture)}"),
                ("yyyy MMMM", now.ToString("yyyy MMMM", CurrentUiCulture)),
                ("MMMM yyyy", now.ToString("MMMM yyyy", CurrentUiCulture)),
                ("yyyy/MMM", now.ToString("yyyy/MMM", CurrentUiCulture)),
                ("MMM/yyyy", now.ToString("MMM/yyyy", CurrentUiCulture)),
                ("yyyy.MM", now.ToString("yyyy.MM", CurrentUiCulture)),
                ("MM.yyyy", now.ToString("MM.yyyy", CurrentUiCulture)),
            };

            // The layout must be inflated before InitializeComponents, because FindViewById
            // searches the content view.
            SetContentView(Resource.Layout.calendar_ComponentConfiguration);

            InitializeComponents();

            // Without a widget id there is no configuration to edit, so the screen closes at once.
            _appWidgetId = Intent?.GetIntExtra(IntentExtraKeys.AppWidgetId, AppWidgetManager.InvalidAppwidgetId) ?? AppWidgetManager.InvalidAppwidgetId;
            if (_appWidgetId == AppWidgetManager.InvalidAppwidgetId)
            {
                Finish();
                return;
            }

            _appWidgetConfiguration = new WidgetConfiguration(_appWidgetId);
            _calendarComponentConfiguration = _appWidgetConfiguration.CalendarComponent!;
            Logger.LogInfo($"Creating Style {GetType().Name} for widget {_appWidgetId}");

            // The dialogs are built only after the id check, because they preselect values from
            // the loaded configuration.
            _firstDayOfWeekDialog = new SingleChoiceDialog<int>(this, Resources.GetString(Resource.String.calendarComponentConfiguration_firstDateOfWeek_label)!, firstDayOfWeekList, _calendarComponentConfiguration.FirstDayOfWeek);
            _firstDayOfWeekDialog.PositiveEvent += (sender, eventArgs) => FirstDayOfWeekDialogPositiveEvent(eventArgs);

            _yearMonthPatternDialog = new SingleChoiceDialog<string>(this, Resources.GetString(Resource.String.calendarComponentConfiguration_yearMonthPattern_label)!, yearMonthPatternList, _calendarComponentConfiguration.YearMonthPattern);
            _yearMonthPatternDialog.PositiveEvent += (sender, eventArgs) => YearMonthPatternDialogPositiveEvent(eventArgs);

            SetupComponents();
            // Gating runs after SetupComponents, so it acts on checkboxes that already hold their
            // stored values.
            await PaidVersionEnabler.SetRequireSubscription(this, _requireSubscriptionComponents);

            Logger.LogInfo($"Created {GetType().Name} for widget {_appWidgetId}");
        }

        /// <summary>
        /// The activity subscribes on resume and unsubscribes on pause, so it only receives
        /// subscription changes while it is in the foreground.
        /// </summary>
        protected override void OnResume()
        {
            PurchasedProducts.HasActiveSubscriptionsChangedSubscribers.Add(this);
            base.OnResume();
        }

        protected override void OnPause()
        {
            base.OnPause();
            PurchasedProducts.HasActiveSubscriptionsChangedSubscribers.Remove(this);
        }

        /// <summary>
        /// Runs the gating on a thread-pool thread and blocks the notifying caller until that work
        /// completes.
        /// </summary>
        void IHasActiveSubscriptionsChangedSubscriber.OnChanged()
        {
            Task
                .Run(async () =>
                {
                    await PaidVersionEnabler.SetRequireSubscription(this, _requireSubscriptionComponents);
                })
                .Wait();
        }

        /// <summary>
        /// Binds the view properties. The null-forgiving operators assume the layout contains every
        /// one of these ids.
        /// </summary>
        private void InitializeComponents()
        {
            FirstDayOfWeekContainer = FindViewById<LinearLayout>(Resource.Id.calendarComponentConfiguration_firstDateOfWeek)!;
            FirstDayOfWeekDescription = FindViewById<TextView>(Resource.Id.calendarComponentConfiguration_firstDateOfWeek_description)!;
            YearMonthPatternContainer = FindViewById<LinearLayout>(Resource.Id.calendarComponentConfiguration_yearMonthPattern)!;
            YearMonthPatternDescription = FindViewById<TextView>(Resource.Id.calendarComponentConfiguration_yearMonthPattern_description)!;
            ShowWeekNumbersCheckBox = FindViewById<CheckBox>(Resource.Id.calendarComponentConfiguration_showWeekNumber)!;
            WeekendDaysContainer = FindViewById<LinearLayout>(Resource.Id.calendarComponentConfiguration_weekendDays)!;
            WeekendDaysDescription = FindViewById<TextView>(Resource.Id.calendarComponentConfiguration_weekendDays_description)!;
            ShowSunCheckBox = (CheckBox)FindViewById(Resource.Id.calendarComponentConfiguration_showSun)!;
        }

        private void SetupComponents()
        {
            FirstDayOfWeekContainer.Click += async (sender, eventArgs) => await FirstDayOfWeekContainer_Click();
            SetFirstDayOfWeekDescription();

            YearMonthPatternContainer.Click += async (sender, eventArgs) => await YearMonthPatternContainer_Click();
            SetYearMonthPatternDescription();

            // The stored value is assigned before the handler is attached, so loading the screen
            // does not fire an update.
            ShowWeekNumbersCheckBox.Checked = _calendarComponentConfiguration!.ShowWeekNumber;
            ShowWeekNumbersCheckBox.CheckedChange += (sender, eventArgs) => ShowWeekNumbersCheckBox_CheckedChange(eventArgs);

            WeekendDaysContainer.Click += async (sender, eventArgs) => await WeekendDaysContainer_Click();
            SetWeekendDaysDescription();

            // The value is set before the handler is attached. Otherwise opening the screen with
            // ShowSun already on would start the whole location flow.
            ShowSunCheckBox.Checked = _calendarComponentConfiguration.ShowSun;
            ShowSunCheckBox.CheckedChange += async (sender, eventArgs) => await ShowSunCheckBox_CheckedChange(eventArgs);
        }


        private async Task FirstDayOfWeekContainer_Click()
        {
            await UsageLogger.AddActivityUserAction(nameof(FirstDayOfWeekContainer_Click));
            _firstDayOfWeekDialog.Show();
        }

        /// <summary>
        /// Stores the chosen value (-1 or a DayOfWeek number), refreshes the label and pushes an
        /// update.
        /// </summary>
        private void FirstDayOfWeekDialogPositiveEvent(SelectedItemEventArgs<int> e)
        {
            _calendarComponentConfiguration!.FirstDayOfWeek = e.SelectedItem;
            SetFirstDayOfWeekDescription();
            UpdateWidget();
        }

        /// <summary>
        /// The label shows the day returned by GetFirstDayOfWeek. When the stored value is -1, the
        /// system-option text and a colon come first, for example that text followed by ": Monday".
        /// </summary>
        private void SetFirstDayOfWeekDescription()
        {
            var firstDayOfWeekName = CurrentUiCulture.DateTimeFormat.GetDayName(_calendarComponentConfiguration!.GetFirstDayOfWeek());
            var text = _calendarComponentConfiguration.FirstDayOfWeek == -1
                ? Resources!.GetString(Resource.String.option_system) + ": "
                : "";
            text += firstDayOfWeekName;
            FirstDayOfWeekDescription.Text = text;
        }


        private async Task YearMonthPatternContainer_Click()
        {
            await UsageLogger.AddActivityUserAction(nameof(YearMonthPatternContainer_Click));
            _yearMonthPatternDialog.Show();
        }

        private void YearMonthPatternDialogPositiveEvent(SelectedItemEventArgs<string> e)
        {
            _calendarComponentConfiguration!.YearMonthPattern = e.SelectedItem;
            SetYearMonthPatternDescription();
            UpdateWidget();
        }

        /// <summary>
        /// Formats the current moment with the resolved pattern. When the stored value is the
        /// "System Pattern" marker, the label starts with the system-option text.
        /// </summary>
        private void SetYearMonthPatternDescription()
        {
            var yearMonth = DateTimeOffset.Now.ToString(_calendarComponentConfiguration!.GetYearMonthPattern(), CurrentUiCulture);
            var text = _calendarComponentConfiguration.YearMonthPattern == "System Pattern"
                ? Resources!.GetString(Resource.String.option_system) + ": "
                : "";
            text += yearMonth;
            YearMonthPatternDescription.Text = text;
        }



        /// <summary>
        /// Builds a fresh non-cancelable dialog on each click. Cancel does nothing, so edits made
        /// in the dialog only reach the configuration through Save.
        /// </summary>
        private async Task WeekendDaysContainer_Click()
        {
            await UsageLogger.AddActivityUserAction(nameof(WeekendDaysContainer_Click));

            var builder = new AlertDialog.Builder(this);
            builder.SetTitle(Resource.String.months_layout_weekendDays);
            builder.SetCancelable(false);

            // A day starts checked if the stored weekend list contains it. The dialog receives its
            // own copy of the array.
            _selectedWeekendDays = _daysOfWeek.Select(d => _calendarComponentConfiguration!.WeekendDays.Contains(d.Item1)).ToArray();
            builder.SetMultiChoiceItems(_daysOfWeek.Select(d => d.Item2).ToArray(), _selectedWeekendDays.ToArray(), WeekendDaysDialogHandler);

            builder.SetNeutralButton(Resource.String.cancel, (o, args) => { });
            builder.SetPositiveButton(Resource.String.save, WeekendDaysDialogPositiveHandler);

            builder.Show();
        }

        /// <summary>
        /// e.Which is a position in _daysOfWeek.
        /// </summary>
        private void WeekendDaysDialogHandler(object? sender, DialogMultiChoiceClickEventArgs e)
        {
            _selectedWeekendDays![e.Which] = e.IsChecked;
        }

        /// <summary>
        /// Collects the checked days in Monday-first order; for example, checked positions 5 and 6
        /// store Saturday and Sunday. An empty selection is stored as an empty list.
        /// </summary>
        private void WeekendDaysDialogPositiveHandler(object? sender, DialogClickEventArgs e)
        {
            var weekendDays = new List<DayOfWeek>();
            for (var i = 0; i < _selectedWeekendDays!.Length; i++)
            {
                var selected = _selectedWeekendDays[i];
                if (!selected)
                    continue;

                weekendDays.Add(_daysOfWeek[i].Item1);
            }

            _calendarComponentConfiguration!.WeekendDays = weekendDays;
            SetWeekendDaysDescription();
            UpdateWidget();
        }

        /// <summary>
        /// A null or empty list shows the no-weekend text. Otherwise the day names are joined in
        /// stored order, for example "Saturday, Sunday".
        /// </summary>
        private void SetWeekendDaysDescription()
        {
            var text = _calendarComponentConfiguration!.WeekendDays?.Any() == true
                ? string.Join(", ", _calendarComponentConfiguration.WeekendDays.Select(d => CurrentUiCulture.DateTimeFormat.GetDayName(d)).ToList())
                : Resources!.GetString(Resource.String.weekendDays_noWeekend);
            WeekendDaysDescription.Text = text;
        }


        private void ShowWeekNumbersCheckBox_CheckedChange(CompoundButton.CheckedChangeEventArgs e)
        {
            _calendarComponentConfiguration!.ShowWeekNumber = e.IsChecked;
            UpdateWidget();
        }

        /// <summary>
        /// Unchecking the box inside this method raises CheckedChange again with false. That second
        /// pass runs the else branch, unregisters location updates, stores ShowSun as false and
        /// updates the widget.
        /// </summary>
        private async Task ShowSunCheckBox_CheckedChange(CompoundButton.CheckedChangeEventArgs e)
        {
            if (e.IsChecked)
            {
                //=== check for GPS is ON ===
                if (!Location.LocationService.IsGeolocationEnabled(this))
                {
                    // The wait ends only when the dialog's dismiss button sets the event. After
                    // that, the location settings open and the box is unchecked.
                    ShowLocationServiceIsRequiredDialog();
                    await _asyncEvent.WaitAsync().ConfigureAwait(true);
                    Location.LocationService.OpenSettings(this);
                    ShowSunCheckBox.Checked = false;
                    return;
                }

                ShowShowSunNoteDialog();
                await _asyncEvent.WaitAsync().ConfigureAwait(true);

                //=== request permission if NOT granted ===
                var isLocationPermitted = await PermissionsService.IsPermissionGrantedAsync(Permission.Location);
                if (!isLocationPermitted)
                {
                    ShowLocationRequiredDialog();
                    await _asyncEvent.WaitAsync().ConfigureAwait(true);
                }
                await RequestPermissions(Permission.Location);

                //=== if permission isn't granted, reset checkbox and return ===
                isLocationPermitted = await PermissionsService.IsPermissionGrantedAsync(Permission.Location);
                if (!isLocationPermitted)
                {
                    ShowSunCheckBox.Checked = false;
                    return;
                }

                //=== everything is ok, register location updates ===
                Location.LocationService.GetLocation(Logger);
                Location.LocationService.RegisterLocationUpdates(_appWidgetConfiguration!.WidgetType.GetClass(), this, _appWidgetId, Logger);
            }
            else
            {
                Location.LocationService.UnRegisterLocationUpdates(_appWidgetConfiguration!.WidgetType.GetClass(), this, _appWidgetId, Logger);
            }

            _calendarComponentConfiguration!.ShowSun = e.IsChecked;
            UpdateWidget();
        }

        /// <summary>
        /// This dialog and the two below are non-cancelable, and their only button sets the event.
        /// Dismissing one is therefore the only way to resume the awaiting sun flow.
        /// </summary>
        private void ShowLocationRequiredDialog()
        {
            var builder = new AlertDialog.Builder(this);
            builder.SetTitle(Resource.String.permissions_LocationRequired_title);
            builder.SetMessage(Resource.String.permissions_LocationRequired);
            builder.SetCancelable(false);
            builder.SetNeutralButton(Resource.String.dismiss, AsyncEventHandler);
            builder.Show();
        }

        private void ShowShowSunNoteDialog()
        {
            var builder = new AlertDialog.Builder(this);
            builder.SetTitle(Resource.String.noteText);
            builder.SetMessage(Resource.String.calendarComponentConfiguration_noteText2);
            builder.SetCancelable(false);
            builder.SetNeutralButton(Resource.String.dismiss, AsyncEventHandler);
            builder.Show();
        }

        private void ShowLocationServiceIsRequiredDialog()
        {
            var builder = new AlertDialog.Builder(this);
            builder.SetTitle(Resource.String.locationService_isRequired);
            builder.SetMessage(Resource.String.locationService_isRequired2);
            builder.SetCancelable(false);
            builder.SetNeutralButton(Resource.String.dismiss, AsyncEventHandler);
            builder.Show();
        }



        /// <summary>
        /// Returns without starting the access activity or updating the widget when the permission
        /// is already granted.
        /// </summary>
        public async Task RequestPermissions(Permission permission)
        {
            var isPermissionGranted = await PermissionsService.IsPermissionGrantedAsync(permission);
            if (isPermissionGranted)
                return;

            // Started with _asyncEventHandshake as the request code; the wait below resumes when
            // OnActivityResult sets _asyncEvent after the access activity returns.
            using var intent = RequestAccessActivity.CreateIntent(this, permission, _appWidgetId);
            StartActivityForResult(intent, _asyncEventHandshake);
            await _asyncEvent.WaitAsync().ConfigureAwait(true);
            Logger.LogInfo($"Configuration: Access rights request finished");
            // The widget is updated whatever the outcome of the request; callers re-check the
            // permission themselves.
            UpdateWidget();
        }

        /// <summary>
        /// Only the handshake request code releases the event; results for any other request code
        /// are ignored.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent? data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (requestCode == _asyncEventHandshake)
            {
                _asyncEvent.Set();
            }
        }

        private void AsyncEventHandler(object? sender, DialogClickEventArgs e)
        {
            _asyncEvent.Set();
        }

        /// <summary>
        /// AppWidgetManager.GetInstance may return null, and in that case the call is skipped.
        /// UpdateAppWidgetOptions makes Android send the widget provider an options-changed
        /// broadcast for this id. The bundle passed here adds no keys.
        /// </summary>
        private void UpdateWidget()
        {
            var options = new Bundle();
            AppWidgetManager
                .GetInstance(this)
                ?.UpdateAppWidgetOptions(_appWidgetId, options);
        }
    }
}
