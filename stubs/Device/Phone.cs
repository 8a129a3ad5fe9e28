// Stand-in for the phone's launcher and system UI: each typed command does what a user or the system does on
// a device, through the stand-in host and the app's own code, and returns what the screen then shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Android.App;
using Android.Content;
using Android.Provider;
using Android.StandIn;
using Android.Views;
using Android.Widget;

namespace Device
{
    public sealed class Phone
    {
        public const string Help = @"start | screen | tap ID | check ID | type ID TEXT | seek ID N | item ID N | dialog | choose N
button positive|negative|neutral | back | toasts | clipboard | widgets | widget N | widget-tap N ID [ROW]
delete-widget N | pin yes|no | alarms | fire KEY | broadcast ACTION [N] | permission NAME allow|deny | grants
calendar add NAME | calendar event CAL TITLE START END [allday] [declined] | calendar-app yes|no | location LAT LON
network on|off | jobs | run-job N | started | pick PATH | installed DAYS-AGO | quit
";

        /// <summary>Runs one command line; returns what it printed.</summary>
        public string Run(string line)
        {
            var words = Regex.Matches(line, "\"([^\"]*)\"|(\\S+)").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Value).ToArray();
            try
            {
                return words.Length == 0 ? "" : Execute(words[0], words.Skip(1).ToArray());
            }
            catch (Exception e) when (e is FormatException or IndexOutOfRangeException or InvalidOperationException or ArgumentException)
            {
                return $"error: {e.Message}\n";
            }
        }

        private string Execute(string command, string[] a)
        {
            switch (command)
            {
                case "help": return Help;
                case "start": Host.StartMainActivity(); return Screen();
                case "screen": return Screen();
                case "tap": var view = View(a[0]); return Act(() => view.PerformClick());
                case "check": var box = View<CompoundButton>(a[0]); return Act(() => box.PerformClick());
                case "type": var field = View<TextView>(a[0]); return Act(() => field.Text = string.Join(" ", a.Skip(1)));
                case "seek": var bar = View<ProgressBar>(a[0]); return Act(() => bar.Progress = int.Parse(a[1]));
                case "item": var list = View<AbsListView>(a[0]); return Act(() => Android.StandIn.Screen.TapItem(list, int.Parse(a[1])));
                case "dialog": return TopDialog() is { } d ? Android.StandIn.Screen.Dump(d) : "no dialog\n";
                case "choose": var alert = Alert(); return Act(() => Android.StandIn.Screen.Choose(alert, int.Parse(a[0])));
                case "button":
                    var which = a[0] switch { "positive" => IDialogInterface.ButtonPositive, "negative" => IDialogInterface.ButtonNegative, "neutral" => IDialogInterface.ButtonNeutral, _ => throw new ArgumentException("positive, negative or neutral") };
                    var shown = Alert();
                    return Act(() => Android.StandIn.Screen.Press(shown, which));
                case "back": Host.Back(); return Screen();
                case "toasts": return Toasts();
                case "clipboard": return (Xamarin.Essentials.Clipboard.GetTextAsync().Result ?? "") + "\n";
                case "widgets": return string.Concat(Host.Widgets.Select(w => $"widget {w.Id} {w.Provider.Name}\n"));
                case "widget": return Host.DrawWidget(int.Parse(a[0])) is { } w2 ? Android.StandIn.Screen.Dump(w2) : "no such widget\n";
                case "widget-tap":
                    Host.ClickWidgetView(int.Parse(a[0]), Id(a[1]), a.Length > 2 ? int.Parse(a[2]) : null);
                    // On the home screen the widget shows what the tap did; else the activity it opened.
                    return Toasts() + (Host.TopActivity == null ? Execute("widget", a) : Screen());
                case "delete-widget": Host.DeleteWidget(int.Parse(a[0])); return Toasts();
                case "pin": Host.PinSupported = a[0] == "yes"; return "";
                case "calendar-app": Host.HasCalendarApp = a[0] == "yes"; return "";
                case "alarms": return string.Concat(Host.Alarms.Select(x => $"{DateTimeOffset.FromUnixTimeMilliseconds(x.TriggerAtMillis).ToLocalTime():yyyy-MM-dd HH:mm:ss} {x.Intent.Action}\n"));
                case "fire": return (Host.FireAlarm(a[0]) ? "" : "no such alarm\n") + Toasts();
                case "broadcast":
                    Host.SendSystemBroadcast(a[0].Contains('.') ? a[0] : "android.intent.action." + a[0], a.Length > 1 ? int.Parse(a[1]) : null);
                    return Toasts();
                case "permission": return (Host.AnswerPermission(a[0], a[1] == "allow") ? "" : "no such prompt\n") + Screen();
                case "grants": return string.Concat(Host.Grants.Select(g => $"{g.Key} {(g.Value ? "granted" : "denied")}\n"));
                case "calendar": return Calendar(a);
                case "location": Host.DeliverLocation(double.Parse(a[0], CultureInfo.InvariantCulture), double.Parse(a[1], CultureInfo.InvariantCulture)); return "";
                case "network": Host.NetworkOn = a[0] == "on"; return "";
                case "jobs": return string.Concat(Host.Jobs.Select(j => $"job {j.Id} {j.Service.ClassName} every {TimeSpan.FromMilliseconds(j.IntervalMillis)}\n"));
                case "run-job": return (Host.RunJob(int.Parse(a[0])) ? "job finished\n" : "job did not finish\n") + Toasts();
                case "started": return string.Concat(Host.StartedOutside.Select(i => $"{i.Action} {i.DataString}\n"));
                case "pick": Xamarin.Essentials.FilePicker.NextPick = a[0]; return "";
                case "installed": Host.FirstInstallTime = DateTimeOffset.Now.AddDays(-double.Parse(a[0], CultureInfo.InvariantCulture)).ToUnixTimeMilliseconds(); return "";
                default: return $"unknown command {command}; type 'help'\n";
            }
        }

        private string Calendar(string[] a)
        {
            if (a[0] == "add") return $"calendar {Host.Calendar.AddCalendar(a[1], a[1], unchecked((int)0xFF3F51B5))}\n";
            if (a[0] != "event") throw new ArgumentException("calendar add|event");
            var allDay = a.Contains("allday");
            var begin = DateTimeOffset.Parse(a[3], CultureInfo.InvariantCulture);
            var end = DateTimeOffset.Parse(a[4], CultureInfo.InvariantCulture);
            var status = a.Contains("declined") ? CalendarAttendeesStatus.Declined : (CalendarAttendeesStatus?)null;
            var id = Host.Calendar.AddEvent(long.Parse(a[1]), a[2], begin, end, allDay, status);
            Host.RunUntilIdle();
            return $"event {id}\n";
        }

        private static Dialog? TopDialog()
        {
            lock (Host.Dialogs) return Host.Dialogs.LastOrDefault();
        }

        private static AlertDialog Alert() => TopDialog() as AlertDialog ?? throw new InvalidOperationException("no dialog");

        private static int Id(string name) => Host.ResourceId("Id", name) is var id and not 0 ? id : throw new ArgumentException($"no id {name}");

        /// <summary>The view with that id in the open dialog, else on the top activity's screen.</summary>
        private static View View(string name)
        {
            var roots = new[] { (TopDialog() as AlertDialog)?.ContentView, Host.TopActivity is { } top ? Host.ContentOf(top) : null };
            return roots.Where(r => r != null).Select(r => Android.StandIn.Screen.Find(r!, name)).FirstOrDefault(v => v != null)
                   ?? throw new ArgumentException($"no view {name} on screen");
        }

        private static T View<T>(string name) where T : View => View(name) as T ?? throw new ArgumentException($"{name} is not a {typeof(T).Name}");

        private string Act(Action action)
        {
            Host.RunOnMain(action);
            return Toasts() + Screen();
        }

        private static string Toasts()
        {
            lock (Host.Toasts)
            {
                var text = string.Concat(Host.Toasts.Select(t => $"toast \"{t}\"\n"));
                Host.Toasts.Clear();
                return text;
            }
        }

        /// <summary>The top activity (title and views) and the open dialog.</summary>
        private static string Screen()
        {
            var text = new StringBuilder();
            if (Host.TopActivity is { } top)
            {
                text.Append($"[{top.GetType().Name}] {top.Title}\n");
                if (Host.ContentOf(top) is { } content) text.Append(Android.StandIn.Screen.Dump(content));
            }
            else text.Append("[home screen]\n");
            if (TopDialog() is { } dialog) text.Append(Android.StandIn.Screen.Dump(dialog));
            return text.ToString();
        }
    }
}
