/*
 * Checks what widgets draw and how they react: the month grid, month navigation and alarms, day
 * and event taps opening the calendar app, the settings button, the subscription-gated sun row fed
 * by location fixes, agenda rows, the combined widget, the redraw alarm order and deletion. The
 * helpers at the end parse the printed widget dump. Cells reads each day cell's text, colour,
 * today mark and dot count, and Rows reads agenda rows as date|time|title. GridStart computes the
 * first date a month grid shows. Add limits a new widget to one calendar, applies its settings and
 * redraws it through an APPWIDGET_UPDATE broadcast, so dumps reflect the settings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Android.StandIn;
using CalendarWidget.CalendarWidgetApp.Location;
using CalendarWidget.CalendarWidgetApp.Purchases;
using CalendarWidget.CalendarWidgetApp.Widget;
using Plugin.InAppBilling;
using Xunit;
using static CalendarWidget.Tests.PhoneHelper;

namespace CalendarWidget.Tests
{
    public class WidgetTests
    {
        private const string CalendarWidget = "AddCalendarWidgetContainer";
        /// <summary>
        /// Both location permissions are saved before the sun tests and restored afterwards,
        /// because those tests deny or grant them.
        /// </summary>
        private static readonly string[] LocationPermissions = { "android.permission.ACCESS_COARSE_LOCATION", "android.permission.ACCESS_FINE_LOCATION" };

        [Fact]
        public void J5_MonthGridShowsTheMonthWithTodayEventDotsAndDimmedDays()
        {
            var today = DateTime.Today;
            var cal = AddCalendar("J5");
            AddEvent(cal, "Meeting", today.AddHours(10), today.AddHours(11));
            // The declined event is not counted: only Meeting gives today its single dot.
            AddEvent(cal, "Skipped", today.AddHours(12), today.AddHours(13), "declined");
            // The pattern "yyyy-MM" keeps the title independent of the culture.
            var id = Add(CalendarWidget, cal, c => c.CalendarComponent.YearMonthPattern = "yyyy-MM");
            var first = new WidgetConfiguration(id).CalendarComponent.GetFirstDayOfWeek();
            var dump = Widget(id);
            var cells = Cells(dump);

            Assert.Contains($"TitleTextView TextView \"{today:yyyy-MM}\"", dump);
            // The grid is one header row of 7 day names plus 6 weeks of 7 days, 49 cells.
            Assert.Equal(7 + 42, cells.Count);
            // The day names start at the first day of the week and wrap mod 7. For example, with
            // Monday (1) first, i = 6 gives (1+6)%7 = 0, Sunday.
            Assert.Equal(Enumerable.Range(0, 7).Select(i => DayName((DayOfWeek)(((int)first + i) % 7))), cells.Take(7).Select(c => c.Text));
            var days = Enumerable.Range(0, 42).Select(i => GridStart(today, first).AddDays(i)).ToList();
            var dayCells = cells.Skip(7).ToList();
            Assert.Equal(days.Select(d => d.Day.ToString()), dayCells.Select(c => c.Text));
            // Days outside the shown month are dimmed to alpha AA, and the month's own days are
            // opaque white.
            Assert.Equal(days.Select(d => d.Month == today.Month ? "FFFFFFFF" : "AAFFFFFF"), dayCells.Select(c => c.Color));
            Assert.Equal(days.Select(d => d == today), dayCells.Select(c => c.Today));
            Assert.Equal(days.Select(d => d == today ? 1 : 0), dayCells.Select(c => c.Dots));

            var calendar = new WidgetConfiguration(id).CalendarComponent;
            // Monday first plus week numbers adds a "#" column, so every row has 8 cells.
            calendar.FirstDayOfWeek = (int)DayOfWeek.Monday;
            calendar.ShowWeekNumber = true;
            Redraw(id);
            cells = Cells(Widget(id));

            var monday = GridStart(today, DayOfWeek.Monday);
            // 7 rows of 8 cells: the header row and 6 weeks.
            Assert.Equal(7 * 8, cells.Count);
            Assert.Equal(new[] { "#", DayName(DayOfWeek.Monday), DayName(DayOfWeek.Tuesday) }, cells.Take(3).Select(c => c.Text));
            // Skip(3*8) lands on row 3, the third week, which starts 14 days after the grid's
            // first Monday. Its first cell is that week's ISO number and its second is the date.
            Assert.Equal(new[] { ISOWeek.GetWeekOfYear(monday.AddDays(14)).ToString(), monday.AddDays(14).Day.ToString() }, cells.Skip(3 * 8).Take(2).Select(c => c.Text));

            // January 2026's first week (Monday 29 December 2025 to Sunday 4 January) is week 1.
            Run(Enumerable.Repeat($"widget-tap {id} PreviousMonthImageView", (today.Year - 2026) * 12 + today.Month - 1).ToArray());
            // Every 8th cell is the week-number column. Skip(1) drops the "#" header, leaving
            // January 2026's six weeks numbered 1 to 6.
            Assert.Equal(new[] { "1", "2", "3", "4", "5", "6" }, Cells(Widget(id)).Where((_, i) => i % 8 == 0).Skip(1).Select(c => c.Text));
        }

        [Fact]
        public void J6_MonthNavigationTitleTapAndMidnightAlarm()
        {
            var id = AddWidget(CalendarWidget);
            new WidgetConfiguration(id).CalendarComponent.YearMonthPattern = "yyyy-MM";

            // Tap returns the widget's dump after the tap, so each navigation result can be
            // checked directly.
            var next = Tap(id, "NextMonthImageView");
            Assert.Contains(Title(1), next);
            // The count of undimmed day cells equals the days in the next month, so the grid
            // really switched month.
            Assert.Equal(DateTime.DaysInMonth(DateTime.Today.AddMonths(1).Year, DateTime.Today.AddMonths(1).Month), Cells(next).Skip(7).Count(c => c.Color == "FFFFFFFF"));
            Tap(id, "PreviousMonthImageView");
            // The two back taps go first to the current month and then to the previous one.
            Assert.Contains(Title(-1), Tap(id, "PreviousMonthImageView"));
            // Tapping the title jumps straight back to the current month.
            Assert.Contains(Title(0), Tap(id, "TitleTextView"));

            Tap(id, "NextMonthImageView");
            // The widget is moved ahead, and its midnight alarm brings it back to today's month.
            FireAlarm(id, ".CalendarComponent.MidnightAlarmKey");
            Assert.Contains(Title(0), Widget(id));
        }

        [Fact]
        public void J7_TappingADayOpensTheCalendarAppThereOrTellsThereIsNone()
        {
            var id = AddWidget(CalendarWidget);
            // The index counts the seven header cells too, as TapCell's day_cell_layout_top index
            // does.
            var today = Cells(Widget(id)).FindIndex(c => c.Today);

            TapCell(id, today);
            // The tap opens a VIEW intent on the calendar time URI, using today's local midnight
            // in Unix milliseconds.
            Assert.EndsWith($"android.intent.action.VIEW content://com.android.calendar/time/{new DateTimeOffset(DateTime.Today).ToUnixTimeMilliseconds()}\n", Run("started"));
            try
            {
                // With no calendar app available the tap only toasts. The app is made available
                // again in finally.
                Run("calendar-app no");
                Assert.Contains("toast \"No calendar app found\"", TapCell(id, today));
            }
            finally
            {
                Run("calendar-app yes");
            }
        }

        [Fact]
        public void J8_SettingsButtonOpensTheConfigurationOfThatWidget()
        {
            var id = AddWidget(CalendarWidget);

            var screen = Run($"widget-tap {id} SettingsImageView");

            Assert.StartsWith("[WidgetConfigurationActivity]", screen);
            Assert.Contains("CalendarComponentConfigurationContainer TextView \"Calendar settings\"\n", screen);
            // The configuration activity gets this widget's id as the appWidgetId extra. It would
            // read 0 if the extra were missing.
            Assert.Equal(id, Host.TopActivity!.Intent!.GetIntExtra("appWidgetId", 0));
            Home();
        }

        [Fact]
        public void J9_SunRowNeedsASubscriptionThenDrawsTheSunForTheLocation()
        {
            var id = AddWidget(CalendarWidget);
            var settings = new[] { $"widget-tap {id} SettingsImageView", "tap CalendarComponentConfigurationContainer" };
            var screen = Run(settings);
            // Without a subscription the sun box is disabled, and checking it changes nothing.
            Assert.Contains("calendarComponentConfiguration_showSun CheckBox \"Show sun\" disabled unchecked", screen);
            Assert.Contains("calendarComponentConfiguration_showSun_requireSubscription TextView \"This feature requires an active subscription\"", screen);
            Assert.Contains("\"Show sun\" disabled unchecked", Run("check calendarComponentConfiguration_showSun"));

            var grants = LocationPermissions.ToDictionary(p => p, Host.IsGranted);
            try
            {
                // A subscription purchase and a refresh enable the sun row.
                Purchase(ItemType.Subscription, ProductIds.BasicSubscription);
                Refresh();
                // Location is denied, so turning the sun on must go through dialogs and a
                // permission prompt.
                foreach (var p in LocationPermissions) Host.AnswerPermission(p, false);
                Assert.Contains("\"Show sun\" unchecked", Run(settings));
                // Two dialogs are passed with their neutral buttons before fine location is
                // allowed, and then ShowSun is stored.
                Run("check calendarComponentConfiguration_showSun", "button neutral", "button neutral", "permission ACCESS_FINE_LOCATION allow");
                Assert.True(new WidgetConfiguration(id).CalendarComponent.ShowSun);

                // Local noon at the equator: the sun is high, half-way between sunrise and sunset.
                var noon = FormattableString.Invariant($"location 0 {((12 - DateTime.UtcNow.TimeOfDay.TotalHours) * 15 + 540) % 360 - 180:F3}");
                Assert.True(LocationReceived(id, noon));
                var dump = Widget(id);
                var rows = Regex.Matches(dump, "(Normal|Sun)GridRow LinearLayout").Select(m => m.Value).ToList();
                // The grid prints 21 rows, counting normal and sun rows together.
                Assert.Equal(21, rows.Count);
                Assert.InRange(rows.IndexOf("SunGridRow LinearLayout"), 0, 9);
                var sunRow = dump[dump.IndexOf("SunGridRow")..];
                // The dump is cut at the next "GridRow" after offset 10, which skips the row's own
                // name. If there is none, the pattern `is var end and > 0` keeps the rest of the
                // dump.
                sunRow = sunRow[..(sunRow.IndexOf("GridRow", 10) is var end and > 0 ? end : sunRow.Length)];
                Assert.Equal(21, Regex.Matches(sunRow, "FrameLayout").Count);
                // The sun cell sits near the middle of the row's 21 cells at noon, between 5 and
                // 15 cells in.
                Assert.InRange(Regex.Matches(sunRow[..sunRow.IndexOf("SunGridCell")], "FrameLayout").Count, 5, 15);
                Assert.Single(Regex.Matches(dump, "Sun ImageView"));

                Run("check calendarComponentConfiguration_showSun");
                // After unchecking, fixes no longer reach the widget and the sun row disappears.
                Assert.False(LocationReceived(id, noon));
                Assert.DoesNotContain("SunGridRow", Widget(id));
            }
            finally
            {
                Restore();
                foreach (var p in LocationPermissions) Host.AnswerPermission(p, grants[p]);
            }
        }

        [Fact]
        public void J10_AgendaRowsShowTheRangesEventsAndOpenThemOrTellThereIsNoCalendarApp()
        {
            var day = DateTime.Today.AddDays(1);
            var cal = AddCalendar("J10");
            // The title is quoted so the command keeps the space, and the drawn title has no
            // quotes. AddEvent returns the new event's id.
            var meeting = AddEvent(cal, "\"Team meeting\"", day.AddHours(10), day.AddHours(11));
            // The all-day event prints an empty time, hence the "||" in its row.
            AddEvent(cal, "Holiday", day, day.AddDays(1), "allday");
            AddEvent(cal, "Skipped", day.AddHours(12), day.AddHours(13), "declined");
            // Later falls outside the 2-day range, and Skipped is declined, so neither is drawn.
            AddEvent(cal, "Later", day.AddDays(5), day.AddDays(5).AddHours(1));
            var id = Add("AddAgendaWidgetContainer", cal, c =>
            {
                c.AgendaComponent.DatePattern = "yyyy-MM-dd";
                c.AgendaComponent.TimePattern = "HH:mm";
                c.AgendaComponent.DaysToShowInAgenda = 2;
            });

            var rows = Rows(Widget(id));
            // The rows are sorted, so the check does not depend on the draw order.
            Assert.Equal(new[] { $"{day:yyyy-MM-dd}||Holiday", $"{day:yyyy-MM-dd}|10:00 - 11:00|Team meeting" }, rows.OrderBy(r => r));

            var row = rows.FindIndex(r => r.EndsWith("|Team meeting"));
            // The row index found in the dump is the list position widget-tap uses. It opens the
            // event's URI.
            Assert.EndsWith($"android.intent.action.VIEW content://com.android.calendar/events/{meeting}\n", Run($"widget-tap {id} EventsListView {row}", "started"));
            var opened = Host.StartedOutside.Last();
            // The begin and end extras carry the event's local times in Unix milliseconds.
            Assert.Equal(new DateTimeOffset(day.AddHours(10)).ToUnixTimeMilliseconds(), opened.GetLongExtra("beginTime", 0));
            Assert.Equal(new DateTimeOffset(day.AddHours(11)).ToUnixTimeMilliseconds(), opened.GetLongExtra("endTime", 0));
            try
            {
                Run("calendar-app no");
                Assert.Contains("toast \"No calendar app found to open this event\"", Run($"widget-tap {id} EventsListView {row}"));
            }
            finally
            {
                Run("calendar-app yes");
            }
        }

        [Fact]
        public void J11_CalendarWithAgendaShowsBothPartsAndNavigatesThemTogether()
        {
            var tomorrow = DateTime.Today.AddDays(1).AddHours(10);
            // The 15th of next month always falls inside next month's grid, whatever today is.
            var nextMonth = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 15).AddMonths(1).AddHours(10);
            var cal = AddCalendar("J11");
            AddEvent(cal, "Tomorrow", tomorrow, tomorrow.AddHours(1));
            AddEvent(cal, "NextMonth", nextMonth, nextMonth.AddHours(1));
            var id = Add("AddCalendarWithAgendaWidgetContainer", cal, c =>
            {
                c.CalendarComponent.YearMonthPattern = "yyyy-MM";
                // A one-day agenda shows only Tomorrow, not NextMonth.
                c.AgendaComponent.DaysToShowInAgenda = 1;
            });

            var dump = Widget(id);
            Assert.Contains(Title(0), dump);
            Assert.Equal(49, Cells(dump).Count);
            Assert.Equal(new[] { "Tomorrow" }, Rows(dump).Select(r => r.Split('|')[2]));

            dump = Tap(id, "NextMonthImageView");
            Assert.Contains(Title(1), dump);
            // Next month's undimmed 15th has one dot, and the agenda moved with the month to show
            // NextMonth.
            Assert.Equal(1, Cells(dump).Skip(7).Single(c => c.Text == "15" && c.Color == "FFFFFFFF").Dots);
            Assert.Contains("NextMonth", Rows(dump).Select(r => r.Split('|')[2]));
        }

        [Fact]
        public void J12_RedrawSetsTheRetryAlarmFirstCancelsItAfterAndDateChangeReturnsToToday()
        {
            var id = AddWidget(CalendarWidget);
            new WidgetConfiguration(id).CalendarComponent.YearMonthPattern = "yyyy-MM";
            Tap(id, "NextMonthImageView");
            // The log size is noted so only lines written by this broadcast are searched.
            var from = Android.Util.Log.Lines.Count;

            Run("broadcast DATE_CHANGED");

            Assert.Contains(Title(0), Widget(id));
            var log = Android.Util.Log.Lines.Skip(from).ToList();
            var set = log.FindIndex(l => l.Contains("Setting Alarm") && l.EndsWith($".RetryAlarmKey for widget {id}"));
            var done = log.FindIndex(l => l.EndsWith($"Update is done for widget {id}"));
            var cancelled = log.FindIndex(l => l.Contains("Cancelling Alarm") && l.EndsWith($".RetryAlarmKey for widget {id}"));
            // The retry alarm is set before the update finishes and cancelled after it. The
            // message shows the three indexes if the order fails.
            Assert.True(set >= 0 && set < done && done < cancelled, $"{set} < {done} < {cancelled}");
            // No retry alarm stays registered for this widget.
            Assert.DoesNotContain(Host.Alarms, a => a.Intent.Action!.EndsWith(".RetryAlarmKey") && a.Intent.GetIntExtra("appWidgetId", 0) == id);

            Tap(id, "NextMonthImageView");
            // An options-changed broadcast also brings the widget back to the current month.
            Run($"broadcast {Android.Appwidget.AppWidgetManager.ActionAppwidgetOptionsChanged} {id}");
            Assert.Contains(Title(0), Widget(id));

            // A broadcast without an action is logged and handled; the receiver does not crash.
            var crashes = Android.Util.Log.Lines.Count(l => l.Contains("FATAL EXCEPTION"));
            // An intent without an action is passed straight to OnReceive on the main thread. The
            // FATAL EXCEPTION count must not grow.
            Host.RunOnMain(() => new CalendarWidgetApp.Calendar.CalendarWidget().OnReceive(Android.App.Application.Context, new Android.Content.Intent(Android.App.Application.Context, typeof(CalendarWidgetApp.Calendar.CalendarWidget))));
            Assert.Equal(crashes, Android.Util.Log.Lines.Count(l => l.Contains("FATAL EXCEPTION")));
        }

        [Fact]
        public void J13_DeletedWidgetLeavesTheListAndGetsNoMoreLocationUpdates()
        {
            var id = AddWidget(CalendarWidget);
            var grants = LocationPermissions.ToDictionary(p => p, Host.IsGranted);
            try
            {
                Purchase(ItemType.Subscription, ProductIds.BasicSubscription);
                Refresh();
                foreach (var p in LocationPermissions) Host.AnswerPermission(p, true);
                new WidgetConfiguration(id).CalendarComponent.ShowSun = true;
                // After a boot broadcast with the sun on and location granted, a fix reaches the
                // widget.
                Run("broadcast BOOT_COMPLETED");
                Assert.True(LocationReceived(id, "location 1 2"));

                Run($"delete-widget {id}");

                Assert.DoesNotContain($"widget {id} CalendarWidget\n", Run("widgets"));
                // Once deleted, the widget is gone from the list, and fixes are no longer
                // processed for its id.
                Assert.False(LocationReceived(id, "location 1 2"));
            }
            finally
            {
                Restore();
                foreach (var p in LocationPermissions) Host.AnswerPermission(p, grants[p]);
            }
        }

        /// <summary>
        /// Color holds the eight hex digits of the text colour. Today is marked by the square
        /// background bitmap, and Dots counts ic_dot images.
        /// </summary>
        private record Cell(string Text, string Color, bool Today, int Dots);

        /// <summary>The day cells of the printed month grid, header and week numbers included.</summary>
        private static List<Cell> Cells(string dump) => dump.Split("day_cell_layout FrameLayout").Skip(1).Select(s =>
        {
            // Each chunk runs up to the next cell, so the matches inside it belong to that cell
            // alone. Skip(1) drops the text before the first cell.
            var text = Regex.Match(s, "day_cell_text TextView \"([^\"]*)\" textColor=#(\\w+)");
            return new Cell(text.Groups[1].Value, text.Groups[2].Value, s.Contains("day_cell_square_bg ImageView bitmap"), Regex.Matches(s, "ic_dot").Count);
        }).ToList();

        /// <summary>The printed agenda rows as "date|time|title".</summary>
        private static List<string> Rows(string dump) =>
            Regex.Matches(dump, "AgendaEventDate TextView \"([^\"]*)\".*\\n.*AgendaEventTime TextView(?: \"([^\"]*)\")?.*\\n.*AgendaEventTitle TextView \"([^\"]*)\"")
                .Select(m => $"{m.Groups[1].Value}|{m.Groups[2].Value}|{m.Groups[3].Value}").ToList();

        /// <summary>
        /// Builds the expected title line for today shifted by the given months, in the "yyyy-MM"
        /// pattern the tests set.
        /// </summary>
        private static string Title(int months) => $"TitleTextView TextView \"{DateTime.Today.AddMonths(months):yyyy-MM}\"";

        /// <summary>
        /// Uses the UI culture the widget draws its header with, so expected names match on any
        /// machine.
        /// </summary>
        private static string DayName(DayOfWeek day) => CultureInfo.CurrentUICulture.DateTimeFormat.GetAbbreviatedDayName(day);

        private static DateTime GridStart(DateTime day, DayOfWeek first)
        {
            var firstOfMonth = new DateTime(day.Year, day.Month, 1);
            // Goes back to the chosen first weekday, and +7 keeps the value non-negative. For
            // example, a month starting Sunday (0) with Monday (1) first gives (0-1+7)%7 = 6 days
            // back.
            return firstOfMonth.AddDays(-(((int)firstOfMonth.DayOfWeek - (int)first + 7) % 7));
        }

        private static long AddEvent(long cal, string title, DateTime start, DateTime end, string flags = "") =>
            long.Parse(Run($"calendar event {cal} {title} {start:yyyy-MM-ddTHH:mm} {end:yyyy-MM-ddTHH:mm} {flags}").Split(' ')[1]);

        /// <summary>Adds a widget showing only the given calendar, set up as given, and redraws it.</summary>
        private static int Add(string container, long cal, Action<WidgetConfiguration> setup)
        {
            var id = AddWidget(container);
            // Only the given calendar is selected, so events from other tests' calendars stay out
            // of the dump.
            var configuration = new WidgetConfiguration(id) { SelectedCalendars = new[] { cal } };
            setup(configuration);
            // The redraw applies the setup before the caller reads the dump.
            Redraw(id);
            return id;
        }

        /// <summary>
        /// An explicit update broadcast for this id, which makes the widget draw with its current
        /// settings.
        /// </summary>
        private static void Redraw(int id) => Run($"broadcast android.appwidget.action.APPWIDGET_UPDATE {id}");

        private static string Tap(int id, string view) => Run($"widget-tap {id} {view}", $"widget {id}");

        /// <summary>Taps the Nth day cell of the drawn grid; returns the toasts.</summary>
        private static string TapCell(int id, int index) => Run($"widget-tap {id} day_cell_layout_top {index}").Split("[")[0];

        /// <summary>The widget's own alarm with that key goes off.</summary>
        private static void FireAlarm(int id, string key)
        {
            // Finds the first alarm whose action ends with the key and whose extra matches this
            // widget. First throws if none is registered.
            var alarm = Host.Alarms.First(a => a.Intent.Action!.EndsWith(key) && a.Intent.GetIntExtra("appWidgetId", 0) == id);
            // The alarm's pending intent is sent on the main thread, as a real alarm would deliver
            // it.
            Host.RunOnMain(() => alarm.Operation.Send());
        }

        /// <summary>Whether the location fix given by the command reached the widget's provider.</summary>
        private static bool LocationReceived(int id, string command)
        {
            var line = $"Processing Received Action '{LocationService.LocationUpdatedIntent.Action}' in widget id {id}.";
            // Counting before and after the command shows whether this fix added a new processing
            // line for the widget.
            var before = Android.Util.Log.Lines.Count(l => l.EndsWith(line));
            Run(command);
            return Android.Util.Log.Lines.Count(l => l.EndsWith(line)) > before;
        }
    }
}
