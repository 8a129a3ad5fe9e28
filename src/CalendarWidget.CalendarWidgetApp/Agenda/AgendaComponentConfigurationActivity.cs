/*
 * Settings screen for one agenda widget's date pattern, time pattern and number of days to show.
 * OnCreate reads the widget id from the launching intent and finishes if it is missing. It loads
 * the stored configuration and builds three single-choice dialogs, each seeded with the current
 * stored value. Tapping a row logs the action and shows its dialog. Confirming a choice writes the
 * setting, refreshes that row's description, and sends a widget options update so the widget
 * redraws.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Appwidget;
using Android.OS;
using Android.Views;
using Android.Widget;
using CalendarWidget.CalendarWidgetApp.Activities;
using CalendarWidget.CalendarWidgetApp.Dialogs;
using CalendarWidget.CalendarWidgetApp.Intents;
using CalendarWidget.CalendarWidgetApp.Localization;
using CalendarWidget.CalendarWidgetApp.Purchases;
using CalendarWidget.CalendarWidgetApp.Widget;
using System.Globalization;

namespace CalendarWidget.CalendarWidgetApp.Agenda
{
    /// <summary>
    /// Exported under an explicit name so it can be started by that name from outside this
    /// assembly.
    /// </summary>
    [Activity(Name = "com.belmevo.calendarwidgetapp.AgendaComponentConfigurationActivity", Exported = true)]
    internal sealed class AgendaComponentConfigurationActivity : BaseAppCompatActivity<AgendaComponentConfigurationActivity>
    {
        private LinearLayout DatePatternContainer { get; set; }
        private TextView DatePatternDescription { get; set; }
        private LinearLayout TimePatternContainer { get; set; }
        private TextView TimePatternDescription { get; set; }
        private View DaysToShowInAgendaContainer { get; set; }
        private TextView DaysToShowInAgendaDescription { get; set; }

        private static CultureInfo CurrentUiCulture => Cultures.CurrentUiCulture;

        private int _appWidgetId;
        private WidgetConfiguration _appWidgetConfiguration;
        private AgendaComponentConfiguration _agendaComponentConfiguration;
        private SingleChoiceDialog<string> _datePatternDialog;
        private SingleChoiceDialog<string> _timePatternDialog;
        private SingleChoiceDialog<int> _daysToShowInAgendaDialog;

        protected override void OnCreate(Bundle? savedInstanceState)
        {
            // The title is set before base.OnCreate.
            Title = Resources!.GetString(Resource.String.Agenda_DayEvents_Append);

            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_component_agenda_configuration);
            // Views are looked up before the widget id is checked, so they exist even when the
            // activity finishes right away.
            InitializeComponents();

            // A null intent and a missing extra both fall back to the invalid id.
            _appWidgetId = Intent?.GetIntExtra(IntentExtraKeys.AppWidgetId, AppWidgetManager.InvalidAppwidgetId) ?? AppWidgetManager.InvalidAppwidgetId;

            if (_appWidgetId == AppWidgetManager.InvalidAppwidgetId)
            {
                Finish();
                return;
            }

            _appWidgetConfiguration = new WidgetConfiguration(_appWidgetId);
            _agendaComponentConfiguration = _appWidgetConfiguration.AgendaComponent;

            Logger.LogInfo($"Creating {nameof(AgendaComponentConfigurationActivity)} for widget {_appWidgetId}");

            var now = DateTimeOffset.Now;
            // Each pair holds the value to store and a label showing today in that format. The
            // first entry's label adds the localized "system pattern" text to today formatted with
            // the culture's month-day pattern.
            var datePatternValues = new[]
            {
                ("System Pattern", $"{Resources?.GetString(Resource.String.Settings_SystemPattern)}: {now.ToString(DateTimeFormatInfo.CurrentInfo.MonthDayPattern, CurrentUiCulture)}"),
                ("MMM dd", now.ToString("MMM dd", CurrentUiCulture)),
                ("dd MMM", now.ToString("dd MMM", CurrentUiCulture)),
                ("ddd dd", now.ToString("ddd dd", CurrentUiCulture)),
                ("dd ddd", now.ToString("dd ddd", CurrentUiCulture)),
                ("MM/dd", now.ToString("MM/dd", CurrentUiCulture)),
                ("dd/MM", now.ToString("dd/MM", CurrentUiCulture)),
                ("MM.dd", now.ToString("MM.dd", CurrentUiCulture)),
                ("dd.MM", now.ToString("dd.MM", CurrentUiCulture))
            };

            _datePatternDialog = new SingleChoiceDialog<string>(this, Resources!.GetString(Resource.String.Agenda_DatePattern), datePatternValues, _agendaComponentConfiguration.DatePattern);
            _datePatternDialog.PositiveEvent += (sender, eventArgs) => DatePatternDialogPositiveEvent(eventArgs);

            // Labels show the current time and the format with its hour range. The system entry
            // also shows the resolved short time pattern itself.
            var timePatternValues = new[]
            {
                ("System Pattern", $"{Resources?.GetString(Resource.String.Settings_SystemPattern)}: {now.ToString(DateTimeFormatInfo.CurrentInfo.ShortTimePattern, CurrentUiCulture)} ({DateTimeFormatInfo.CurrentInfo.ShortTimePattern})"),
                ("HH:mm", $"{now:HH:mm} (HH:mm 00-23H)"),
                ("H:mm", $"{now:H:mm} (H:mm 0-23H)"),
                ("h:mm tt", $"{now:h:mm tt} (h:mm tt 1-12 am/pm)"),
                ("h:mm", $"{now:h:mm} (h:mm 1-12H)")
            };

            _timePatternDialog = new SingleChoiceDialog<string>(this, Resources!.GetString(Resource.String.Settings_TimePattern), timePatternValues, _agendaComponentConfiguration.TimePattern);
            _timePatternDialog.PositiveEvent += (sender, eventArgs) => TimePatternDialogPositiveEvent(eventArgs);

            // Each option pairs the day count with a localized plural label, such as 30 paired
            // with its "30 days" text.
            var daysToShowInAgendaValues = new[] { 30, 60, 90, 120, 180, 360 }
                .Select(d => (d, Resources!.GetQuantityString(Resource.Plurals.Days, d, d)))
                .ToArray();

            _daysToShowInAgendaDialog = new SingleChoiceDialog<int>(this, Resources!.GetString(Resource.String.Agenda_DaysToShow), daysToShowInAgendaValues, _agendaComponentConfiguration.DaysToShowInAgenda);
            _daysToShowInAgendaDialog.PositiveEvent += (sender, eventArgs) => DaysToShowInAgendaDialog_PositiveEvent(eventArgs);

            // Runs last, because the click handlers and descriptions need the configuration and
            // dialogs created above.
            SetupComponents();

            Logger.LogInfo($"Created {nameof(AgendaComponentConfigurationActivity)} for widget {_appWidgetId}");
        }

        private void InitializeComponents()
        {
            // The null-forgiving operator assumes the layout contains each id. A missing id would
            // surface as a null reference on first use.
            DatePatternContainer = FindViewById<LinearLayout>(Resource.Id.DatePatternContainer)!;
            DatePatternDescription = FindViewById<TextView>(Resource.Id.DatePatternDescriptionLabel)!;
            TimePatternContainer = FindViewById<LinearLayout>(Resource.Id.TimePatternContainer)!;
            TimePatternDescription = FindViewById<TextView>(Resource.Id.TimePatternDescriptionLabel)!;
            DaysToShowInAgendaContainer = FindViewById(Resource.Id.DaysInAgendaContainer)!;
            DaysToShowInAgendaDescription = FindViewById<TextView>(Resource.Id.DaysInAgendaDescription)!;
        }

        private void SetupComponents()
        {
            // Async lambdas wait for the usage log before opening the dialog.
            DatePatternContainer.Click += async (sender, eventArgs) => await DatePatternContainer_Click();
            SetDatePatternDescription();

            TimePatternContainer.Click += async (sender, eventArgs) => await TimePatternContainer_Click();
            SetTimePatternDescription();

            DaysToShowInAgendaContainer.Click += async (sender, args) => await DaysToShowInAgendaContainer_Click();
            SetDaysToShowInAgendaDescription();
        }

        private async Task DatePatternContainer_Click()
        {
            await UsageLogger.AddActivityUserAction(nameof(DatePatternContainer_Click));
            _datePatternDialog.Show();
        }

        private void DatePatternDialogPositiveEvent(SelectedItemEventArgs<string> e)
        {
            _agendaComponentConfiguration.DatePattern = e.SelectedItem;
            SetDatePatternDescription();
            UpdateWidget();
        }

        /// <summary>
        /// Formats now with the resolved pattern. When the sentinel is stored, the localized
        /// "system pattern" label is added in front.
        /// </summary>
        private void SetDatePatternDescription()
        {
            var datePattern = DateTimeOffset.Now.ToString(_agendaComponentConfiguration.GetDatePattern(), CurrentUiCulture);
            var description = _agendaComponentConfiguration.DatePattern == "System Pattern" ? $"{Resources!.GetString(Resource.String.Settings_SystemPattern)}: " : "";
            description += datePattern;
            DatePatternDescription.Text = description;
        }

        private async Task TimePatternContainer_Click()
        {
            await UsageLogger.AddActivityUserAction(nameof(TimePatternContainer_Click));
            _timePatternDialog.Show();
        }

        private void TimePatternDialogPositiveEvent(SelectedItemEventArgs<string> e)
        {
            _agendaComponentConfiguration.TimePattern = e.SelectedItem;
            SetTimePatternDescription();
            UpdateWidget();
        }

        private void SetTimePatternDescription()
        {
            var timePattern = DateTimeOffset.Now.ToString(_agendaComponentConfiguration.GetTimePattern(), CurrentUiCulture);
            var description = _agendaComponentConfiguration.TimePattern == "System Pattern" ? $"{Resources!.GetString(Resource.String.Settings_SystemPattern)}: " : "";
            description += timePattern;
            TimePatternDescription.Text = description;
        }

        private async Task DaysToShowInAgendaContainer_Click()
        {
            await UsageLogger.AddActivityUserAction(nameof(DaysToShowInAgendaContainer_Click));
            _daysToShowInAgendaDialog.Show();
        }

        private void DaysToShowInAgendaDialog_PositiveEvent(SelectedItemEventArgs<int> e)
        {
            _agendaComponentConfiguration.DaysToShowInAgenda = e.SelectedItem;
            SetDaysToShowInAgendaDescription();
            UpdateWidget();
        }

        /// <summary>
        /// Uses the same plural resource as the dialog options, so the description matches the
        /// chosen entry.
        /// </summary>
        private void SetDaysToShowInAgendaDescription()
        {
            var days = _agendaComponentConfiguration.DaysToShowInAgenda;
            var description = Resources?.GetQuantityString(Resource.Plurals.Days, days, days);
            DaysToShowInAgendaDescription.Text = description;
        }

        /// <summary>
        /// Sending an empty options bundle makes Android broadcast an options-changed action to the
        /// widget's provider. AgendaComponent.ProcessIntent treats that action as a refresh, so the
        /// widget rebuilds with the new settings.
        /// </summary>
        private void UpdateWidget()
        {
            var bundle = new Bundle();
            AppWidgetManager.GetInstance(this)?.UpdateAppWidgetOptions(_appWidgetId, bundle);
        }
    }
}
