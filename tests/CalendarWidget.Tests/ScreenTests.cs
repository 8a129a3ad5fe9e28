/*
 * Drives the main screen, widget pinning, the calendar permission flow, the widget configuration
 * screen and its sub-screens (themes, style, calendar and agenda settings) through text commands.
 * Each test checks the printed screen and the stored WidgetConfiguration. Line finds a view's
 * printed line by its id followed by a space, and Gone reads that line's " gone" flag. Item parses
 * a dialog entry's index by its title, and Settings opens a widget's configuration. Tests that
 * change host state (install time, review flag, pin support, permission answers, the scheduled
 * job) restore it in finally blocks.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Android.App;
using Android.App.Job;
using Android.Content;
using Android.StandIn;
using CalendarWidget.ApplicationManager;
using CalendarWidget.CalendarWidgetApp.Calendar.Enums;
using CalendarWidget.CalendarWidgetApp.Reviews;
using CalendarWidget.CalendarWidgetApp.Widget;
using CalendarWidget.JobServices;
using Xamarin.Essentials;
using Xunit;
using static CalendarWidget.Tests.PhoneHelper;

namespace CalendarWidget.Tests
{
    /// <summary>The app's screens (J1-J4, J14-J16, J18, J19), driven through the device's commands.</summary>
    public class ScreenTests
    {
        /// <summary>
        /// The permission name the host answers for; it matches the "permission READ_CALENDAR"
        /// commands.
        /// </summary>
        private const string ReadCalendar = "android.permission.READ_CALENDAR";
        /// <summary>
        /// The text of the info label printed beside locked rows. Its quotes are included so it
        /// matches the dump's quoted form.
        /// </summary>
        private const string ProOnly = "\"This feature is only available in the Pro version\"";

        /// <summary>The printed line of the view with that id.</summary>
        private static string Line(string screen, string id) => screen.Split('\n').First(l => l.TrimStart().StartsWith(id + " "));

        /// <summary>
        /// Line throws through First when no printed line starts with the id, so a missing view
        /// fails the test instead of reading as visible.
        /// </summary>
        private static bool Gone(string screen, string id) => Line(screen, id).Contains(" gone");

        /// <summary>The index of the item with that title in the printed dialog.</summary>
        private static int Item(string dialog, string title) => int.Parse(Regex.Match(dialog, $@"\] (\d+) ""{Regex.Escape(title)}""").Groups[1].Value);

        /// <summary>Opens the widget's configuration screen from its settings button.</summary>
        private static string Settings(int id, string button = "SettingsImageView") => Run($"widget-tap {id} {button}");

        [Fact]
        public void J1_LaunchFillsTheMainScreenAndSchedulesTheLogJob()
        {
            var installed = Host.FirstInstallTime;
            var reviewed = ReviewsData.WasShown;
            // The log job is cancelled first, so the "jobs" check only passes if launching the app
            // schedules it again.
            var scheduler = (JobScheduler)Application.Context.GetSystemService(Context.JobSchedulerService)!;
            try
            {
                // The review flag is cleared so an installation old enough can show the rate row.
                ReviewsData.WasShown = false;
                scheduler.Cancel((int)JobIds.UsageLogsSendingJob);
                Home();
                var screen = Run("installed 25", "start");

                Assert.StartsWith("[MainActivity] Calendar Widget\n", screen);
                Assert.Contains($"ReleaseDateTextView TextView \"Version: {VersionTracking.CurrentVersion}\"", screen);
                Assert.Contains($"BuildVersionTextView TextView \"Build: {VersionTracking.CurrentBuild}\"", screen);
                Assert.Contains($"ApplicationIdTextView TextView \"Application Id: {ApplicationConstants.ApplicationCorrelationId}\"", screen);
                // Pinning is supported by default here, so the unsupported-launcher notice is gone
                // and the add rows show.
                Assert.True(Gone(screen, "UnsupportedWidgetPinFromAppContainer"));
                Assert.False(Gone(screen, "AddCalendarWithAgendaWidgetContainer"));
                Assert.Contains("BuyProVersionContainer", screen);
                Assert.Contains("rate_the_app_container", screen);
                // Launching schedules LogsSendingJob with a three-hour period.
                Assert.Contains("LogsSendingJob every 03:00:00", Run("jobs"));

                Home();
                // A recent install, at 5, hides the rate row.
                Assert.DoesNotContain("rate_the_app_container", Run("installed 5", "start"));
            }
            finally
            {
                Host.FirstInstallTime = installed;
                ReviewsData.WasShown = reviewed;
                Home();
            }
        }

        [Fact]
        public void J2_EachAddRowPinsAWidgetThatIsSetUpAndDrawn()
        {
            // Each row is paired with the widget type it must store and a view its drawing must
            // contain. The calendar widget draws a title, and both agenda types draw an event
            // list.
            foreach (var (row, type, view) in new[]
                     {
                         ("AddCalendarWidgetContainer", WidgetTypes.Calendar, "TitleTextView"),
                         ("AddAgendaWidgetContainer", WidgetTypes.Agenda, "EventsListView"),
                         ("AddCalendarWithAgendaWidgetContainer", WidgetTypes.CalendarWithAgenda, "EventsListView"),
                     })
            {
                Home();
                // The ids are recorded before adding, so Except(...).Single() finds the one new
                // widget. Single fails if none or several were added.
                var before = Host.Widgets.Select(w => w.Id).ToList();
                Assert.Contains("toast \"Widget added. It will update shortly.\"", Run("start", "tap " + row));
                // The first add may leave a calendar permission prompt pending. It is allowed when
                // present, otherwise the screen is just printed.
                var screen = Host.PendingPermissions.Count > 0 ? Run("permission READ_CALENDAR allow") : Run("screen");
                var id = Host.Widgets.Select(w => w.Id).Except(before).Single();

                var configuration = new WidgetConfiguration(id);
                Assert.Equal(type, configuration.WidgetType);
                // The configuration activity opened for the new widget, took its first-time branch (closing at
                // once with OK) and set the flag so the next opening shows the settings.
                Assert.True(configuration.ShouldShowConfiguration);
                // After setup the app is back on the main screen.
                Assert.StartsWith("[MainActivity]", screen);
                Assert.Contains(view, Widget(id));
            }
        }

        [Fact]
        public void J2_ALauncherThatCannotPinHidesTheRowsOrToastsTheFailure()
        {
            Home();
            var count = Host.Widgets.Count;
            try
            {
                // When pinning is off before launch, the add section and its rows are hidden and
                // the notice is shown.
                var screen = Run("pin no", "start");
                Assert.False(Gone(screen, "UnsupportedWidgetPinFromAppContainer"));
                Assert.True(Gone(screen, "AddWidgetsSection"));
                Assert.True(Gone(screen, "AddCalendarWidgetContainer"));

                // The screen was set up while pinning worked; the launcher has stopped supporting it since.
                Home();
                // When pinning is on at launch the rows show. Turning it off afterwards makes a
                // tap toast the failure and add no widget.
                Run("pin yes", "start", "pin no");
                Assert.Contains("toast \"Your launcher does not support adding widgets from the app\"", Run("tap AddAgendaWidgetContainer"));
                Assert.Equal(count, Host.Widgets.Count);
            }
            finally
            {
                // Pin support is reset on the host directly, so the state is restored even if a
                // command above failed.
                Host.PinSupported = true;
                Home();
            }
        }

        [Fact]
        public void J3_TappingTheApplicationIdCopiesIt()
        {
            Home();

            Assert.Contains("toast \"Application Id copied to clipboard\"", Run("start", "tap ApplicationIdContainer"));
            // The clipboard holds the whole label, "Application Id: " prefix included, not only
            // the id.
            Assert.Equal($"Application Id: {ApplicationConstants.ApplicationCorrelationId}\n", Run("clipboard"));
        }

        [Fact]
        public void J4_MissingCalendarAccessIsAskedForRefusedOpensSettingsGrantedRedrawsTheWidget()
        {
            var id = AddWidget("AddCalendarWidgetContainer");
            try
            {
                // With read access refused, a date-change redraw shows the widget's no-access
                // mark.
                Host.AnswerPermission(ReadCalendar, false);
                Run("broadcast DATE_CHANGED");
                Assert.False(Gone(Widget(id), "WeatherImageView"));
                // The started-activity list is cleared so the later "started" output holds only
                // what this flow opens.
                Host.StartedOutside.Clear();

                Assert.False(Gone(Run("start"), "AllowRequiredPermissionsContainer"));
                Assert.StartsWith("[RequestAccessActivity]", Run("tap AllowRequiredPermissionsContainer"));
                var screen = Run("permission READ_CALENDAR deny");
                // Equal rather than Contains works because of the clear above: the denial opened
                // only the app-details settings for the package.
                Assert.Equal("android.settings.APPLICATION_DETAILS_SETTINGS package:com.belmevo.calendarwidgetapp\n", Run("started"));
                // The allow row stays while access is still missing.
                Assert.False(Gone(screen, "AllowRequiredPermissionsContainer"));
                // Exactly one toast line appears for the copy tap, counted with a regex over the
                // output.
                Assert.Single(Regex.Matches(Run("tap ApplicationIdContainer"), "toast "));

                // The widget's "no access" mark asks again; granted, the widget is redrawn without it.
                Assert.Contains("[RequestAccessActivity]", Run($"widget-tap {id} WeatherImageView"));
                Run("permission READ_CALENDAR allow");
                // After access is granted the widget is redrawn without the mark.
                Assert.True(Gone(Widget(id), "WeatherImageView"));
                Home();
                Assert.True(Gone(Run("start"), "AllowRequiredPermissionsContainer"));
            }
            finally
            {
                // Access is granted again so later tests can read calendars.
                Host.AnswerPermission(ReadCalendar, true);
                Home();
            }
        }

        [Fact]
        public void J14_ConfigurationScreenSelectsCalendarsHidesMissingPartsAndOpensItsScreens()
        {
            var (a, b) = (AddCalendar("J14 A"), AddCalendar("J14 B"));
            var id = AddWidget("AddCalendarWidgetContainer");
            // Writing both calendars directly sets up the "2 calendars selected" subtitle.
            new WidgetConfiguration(id).SelectedCalendars = new[] { a, b };

            var screen = Settings(id);
            Assert.Contains("CalendarSelectionSubTitle TextView \"2 calendars selected\"", screen);
            Assert.True(Gone(screen, "AgendaComponentConfigurationContainer"));
            // Without pro the import/export row is printed disabled with the pro label. Tapping it
            // stays on the configuration screen.
            Assert.Contains("ImportExportSettingsContainer LinearLayout disabled", screen);
            Assert.Contains("ImportExportSettingsProFeatureIcon TextView " + ProOnly, screen);
            Assert.StartsWith("[WidgetConfigurationActivity]", Run("tap ImportExportSettingsContainer"));

            // Item looks up "J14 A" by title, because its index depends on every calendar the host
            // holds. Choosing it unticks it, leaving only B.
            Run($"choose {Item(Run("tap CalendarSelectionContainer"), "J14 A")}");
            Assert.Contains("CalendarSelectionSubTitle TextView \"1 calendar selected\"", Run("button positive"));
            Assert.Equal(new[] { b }, new WidgetConfiguration(id).SelectedCalendars);
            // All ticked means all calendars (null), whatever calendars come later.
            foreach (Match unticked in Regex.Matches(Run("tap CalendarSelectionContainer"), @"\[ \] (\d+) ")) Run("choose " + unticked.Groups[1].Value);
            Assert.Contains("CalendarSelectionSubTitle TextView \"All calendars\"", Run("button positive"));
            // With all ticked, the selection reads back empty and the subtitle says All calendars.
            Assert.Empty(new WidgetConfiguration(id).SelectedCalendars);

            // Each settings row opens its own activity, and back returns to the configuration
            // screen for the next row.
            foreach (var (row, activity) in new[] { ("ThemesContainer", "ThemesActivity"), ("GeneralStyleSettingsContainer", "WidgetStyleConfigurationActivity"), ("CalendarComponentConfigurationContainer", "CalendarComponentConfigurationActivity") })
            {
                Assert.StartsWith($"[{activity}]", Run("tap " + row));
                Run("back");
            }

            // An agenda widget is opened through its ConfigurationButton. The calendar section is
            // hidden and the agenda row opens its screen.
            screen = Settings(AddWidget("AddAgendaWidgetContainer"), "ConfigurationButton");
            Assert.True(Gone(screen, "CalendarComponentConfigurationContainer"));
            Assert.StartsWith("[AgendaComponentConfigurationActivity]", Run("tap AgendaComponentConfigurationContainer"));
            Home();
        }

        [Fact]
        public void J15_ThemeAppliesItsColoursWithTheChosenTransparencyAndCancelKeepsThem()
        {
            var id = AddWidget("AddCalendarWidgetContainer");
            Settings(id);
            var screen = Run("tap ThemesContainer");
            // The themes screen starts with transparency at 30 of 100. Apply stays disabled until
            // a free theme is selected.
            Assert.Contains("theme_transparency SeekBar progress=30/100", screen);
            Assert.Contains("apply_theme_btn Button \"Apply\" disabled", screen);
            // Theme 2, Brown, prints a PRO ribbon right under its title, at the next indentation
            // level.
            Assert.Contains("theme_title TextView \"Brown\"\n        bottum_ribbon_box TextView \"PRO\"\n", screen);
            // A locked pro theme cannot be selected.
            Assert.Contains("apply_theme_btn Button \"Apply\" disabled", Run("item theme_selector_grid 2"));
            // A grid that scrolls hands a cell back for another theme; it then shows that theme.
            var grid = Host.TopActivity!.FindViewById<Android.Widget.GridView>(CalendarWidgetApp.Resource.Id.theme_selector_grid)!;
            // Position 2 is rendered into the grid's first existing cell, so the adapter must
            // rebind both the title and the ribbon's visibility on reuse.
            var cell = grid.Adapter!.GetView(2, grid.GetChildAt(0), grid)!;
            Assert.Equal("Brown", cell.FindViewById<Android.Widget.TextView>(CalendarWidgetApp.Resource.Id.theme_title)!.Text);
            Assert.Equal(Android.Views.ViewStates.Visible, cell.FindViewById<Android.Widget.TextView>(CalendarWidgetApp.Resource.Id.bottum_ribbon_box)!.Visibility);

            // Theme 1 is free, so selecting it enables Apply.
            Assert.Contains("apply_theme_btn Button \"Apply\"\n", Run("item theme_selector_grid 1"));
            Run("seek theme_transparency 50");
            Assert.StartsWith("[WidgetConfigurationActivity]", Run("tap apply_theme_btn"));
            var configuration = new WidgetConfiguration(id);
            // With transparency at 50 the stored background alpha is 0x80, while the text colour
            // keeps alpha 0xFF.
            Assert.Equal(unchecked((int)0x808D6161), configuration.WidgetStyle.BackgroundColor);
            Assert.Equal(unchecked((int)0xFF7B0404), configuration.WidgetStyle.DefaultTextColor);
            // A theme also sets the current-day indicator, not only colours.
            Assert.Equal(CurrentDayIndicatorTypes.Rectangle, configuration.CalendarComponent.CurrentDayIndicator);
            Assert.Contains("CalendarComponentFrameLayout FrameLayout bg=#808D6161", Widget(id));

            Run("tap ThemesContainer", "item theme_selector_grid 0");
            // Selecting theme 0 and then cancelling leaves the previously applied colours stored.
            Assert.StartsWith("[WidgetConfigurationActivity]", Run("tap cancel_btn"));
            Assert.Equal(unchecked((int)0xFF7B0404), new WidgetConfiguration(id).WidgetStyle.DefaultTextColor);
            Home();
        }

        [Fact]
        public void J16_StyleScreenSavesItsRowsHidesOtherPartsAndGatesProRows()
        {
            var id = AddWidget("AddCalendarWidgetContainer");
            Settings(id);
            var screen = Run("tap GeneralStyleSettingsContainer");
            // A calendar widget's style screen hides the agenda section and the
            // inherit-text-colour row.
            Assert.True(Gone(screen, "agendaStyleSection"));
            Assert.True(Gone(screen, "widgetStyleConfigurationCalendarInheritTextColorContainer"));
            // Grid lines are pro-locked: the box is disabled, and checking it leaves
            // GridLinesEnabled false.
            Assert.Contains("widgetStyleConfigurationGridLinesCheckBox CheckBox \"Grid lines\" disabled unchecked", screen);
            Assert.Contains("widgetStyleConfigurationGridLinesInfoImageView TextView " + ProOnly, screen);
            Run("check widgetStyleConfigurationGridLinesCheckBox");
            Assert.False(new WidgetConfiguration(id).CalendarComponent.GridLinesEnabled);

            // The header carries no bg= until its background option is checked, then it is drawn
            // with one.
            Assert.DoesNotContain("bg=", Line(Widget(id), "HeaderLinearLayout"));
            Run("check widgetStyleConfigurationCalendarHeaderBackgroundColorCheckbox");
            Assert.True(new WidgetConfiguration(id).CalendarComponent.HeaderBackgroundColorEnabled);
            Assert.Contains("bg=", Line(Widget(id), "HeaderLinearLayout"));

            // The events-indicator dialog marks Dots as current. Choosing 2 stores
            // EventsIndicatorTypes.Bar and shows "Bars".
            Assert.Contains("( ) 0 \"None\"\n  (o) 1 \"Dots\"\n  ( ) 2 \"Bars\"\n", Run("tap widgetStyleConfigurationCalendarEventsIndicatorContainer"));
            Run("choose 2");
            Assert.Contains("widgetStyleConfigurationCalendarEventsIndicatorDescription TextView \"Bars\"", Run("button positive"));
            Assert.Equal(EventsIndicatorTypes.Bar, new WidgetConfiguration(id).CalendarComponent.EventsIndicator);

            Settings(AddWidget("AddAgendaWidgetContainer"), "ConfigurationButton");
            screen = Run("tap GeneralStyleSettingsContainer");
            // An agenda widget hides the calendar section and the indicator row. Its
            // inherit-text-colour option is shown but pro-locked.
            Assert.True(Gone(screen, "calendarStyleSection"));
            Assert.True(Gone(screen, "widgetStyleConfigurationCalendarEventsIndicatorContainer"));
            Assert.Contains("widgetStyleConfigurationCalendarInheritTextColorCheckbox CheckBox \"Use calendar text colours\" disabled", screen);
            Assert.Contains("widgetStyleConfigurationCalendarInheritTextColorInfoImageView TextView " + ProOnly, screen);
            Home();
        }

        [Fact]
        public void J18_CalendarSettingsAreSavedAndDrawn()
        {
            var id = AddWidget("AddCalendarWidgetContainer");
            Settings(id);
            // By default the first day of the week follows the system, printed with a "System: "
            // prefix.
            Assert.Contains("calendarComponentConfiguration_firstDateOfWeek_description TextView \"System: ", Run("tap CalendarComponentConfigurationContainer"));

            // Item 3 of this dialog is Monday, as the description shows.
            Run("tap calendarComponentConfiguration_firstDateOfWeek", "choose 3");
            Assert.Contains("calendarComponentConfiguration_firstDateOfWeek_description TextView \"Monday\"", Run("button positive"));
            // Item 6 of the pattern dialog stores "MM.yyyy", which is checked below.
            Run("tap calendarComponentConfiguration_yearMonthPattern", "choose 6", "button positive");
            Run("check calendarComponentConfiguration_showWeekNumber");
            // Choosing 5 and 6 toggles the two ticked weekend days off, leaving "No weekend" and
            // an empty WeekendDays.
            Run("tap calendarComponentConfiguration_weekendDays", "choose 5", "choose 6");
            Assert.Contains("calendarComponentConfiguration_weekendDays_description TextView \"No weekend\"", Run("button positive"));

            var calendar = new WidgetConfiguration(id).CalendarComponent;
            Assert.Equal((int)DayOfWeek.Monday, calendar.FirstDayOfWeek);
            Assert.Equal("MM.yyyy", calendar.YearMonthPattern);
            Assert.True(calendar.ShowWeekNumber);
            Assert.Empty(calendar.WeekendDays);
            var widget = Widget(id);
            Assert.Contains($"TitleTextView TextView \"{DateTime.Now:MM.yyyy}\"", widget);
            // With Monday first, the header runs from Mon to Sun, and the title uses the new
            // pattern.
            Assert.Matches("day_cell_text TextView \"Mon\"(.|\n)*day_cell_text TextView \"Sun\"", widget);
            Home();
        }

        [Fact]
        public void J19_AgendaPatternsAndDaysAreSavedAndDrawn()
        {
            var calendar = AddCalendar("J19");
            var day = DateTime.Today.AddDays(1);
            // The event is tomorrow from 10:00 to 11:00, inside the agenda's range.
            Run($"calendar event {calendar} \"J19 event\" {day:yyyy-MM-dd}T10:00 {day:yyyy-MM-dd}T11:00");
            var id = AddWidget("AddAgendaWidgetContainer");
            Settings(id, "ConfigurationButton");
            Run("tap AgendaComponentConfigurationContainer");

            // Date item 8 stores "dd.MM".
            Run("tap DatePatternContainer", "choose 8", "button positive");
            // Index 0 of the time dialog is the system pattern, selected by default.
            Assert.Contains("(o) 0 \"System: ", Run("tap TimePatternContainer"));
            // Time item 3 stores "h:mm tt", drawn as "10:00 AM - 11:00 AM".
            Run("choose 3", "button positive");
            // Days item 0 stores 30.
            Run("tap DaysInAgendaContainer", "choose 0");
            Assert.Contains("DaysInAgendaDescription TextView \"30 days\"", Run("button positive"));

            var agenda = new WidgetConfiguration(id).AgendaComponent;
            Assert.Equal(("dd.MM", "h:mm tt", 30), (agenda.DatePattern, agenda.TimePattern, agenda.DaysToShowInAgenda));
            var widget = Widget(id);
            // The trailing space is kept because the dump prints more attributes after the date
            // text.
            Assert.Contains($"AgendaEventDate TextView \"{day:dd.MM}\" ", widget);
            Assert.Contains("AgendaEventTime TextView \"10:00 AM - 11:00 AM\"", widget);

            Run("tap TimePatternContainer", "choose 0");
            Assert.Contains("TimePatternDescriptionLabel TextView \"System: ", Run("button positive"));
            // Choosing index 0 again stores the literal "System Pattern", while the description
            // shows the "System: " form.
            Assert.Equal("System Pattern", new WidgetConfiguration(id).AgendaComponent.TimePattern);
            Home();
        }
    }
}
