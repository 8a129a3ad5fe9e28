// Stand-in host: starts activities by Intent (explicit class, or the app's intent filters), runs
// their lifecycle on the main thread, keeps the back stack, delivers activity results, and records
// activities of other apps (calendar, settings) that the app starts.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;

namespace Android.StandIn
{
    public static partial class Host
    {
        private static readonly List<Activity> Stack = new();

        public static Activity? TopActivity => Stack.LastOrDefault();

        /// <summary>Intents of activities of other apps that the app started (calendar view, settings, share).</summary>
        public static List<Intent> StartedOutside { get; } = new();

        /// <summary>Whether the device has an app that views content://com.android.calendar/... .</summary>
        public static bool HasCalendarApp { get; set; } = true;

        /// <summary>The view set by SetContentView of an activity.</summary>
        public static Views.View? ContentOf(Activity activity) => activity.ContentView;

        /// <summary>The launcher: starts the activity marked [Activity(MainLauncher = true)].</summary>
        public static void StartMainActivity()
        {
            var type = AppTypes().First(t => t.GetCustomAttributes(typeof(ActivityAttribute), false).OfType<ActivityAttribute>().Any(a => a.MainLauncher));
            StartActivity(Application.Context, new Intent(Application.Context, type).SetAction("android.intent.action.MAIN").SetFlags(ActivityFlags.NewTask), -1);
            RunUntilIdle();
        }

        /// <summary>The back key: finishes the top activity.</summary>
        public static void Back()
        {
            Post(() => TopActivity?.Finish());
            RunUntilIdle();
        }

        internal static void StartActivity(Context from, Intent intent, int requestCode)
        {
            var type = intent.Component != null
                ? FindComponentType(intent.Component.ClassName)
                : intent.Action == null ? null : AppTypes().FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && Matches(t, intent));
            if (type == null)
            {
                if (!HandledOutside(intent)) throw new ActivityNotFoundException($"No Activity found to handle {intent}");
                StartedOutside.Add(new Intent(intent));
                return;
            }
            var activity = (Activity)Activator.CreateInstance(type, true)!;
            activity.Intent = new Intent(intent);
            activity.Caller = requestCode >= 0 ? from as Activity : null;
            activity.RequestCode = requestCode;
            Post(() => Launch(activity, intent.Flags));
        }

        /// <summary>Activities of other apps found on the device.</summary>
        private static bool HandledOutside(Intent intent) => intent.Action switch
        {
            Intent.ActionView => HasCalendarApp && intent.Data?.Scheme == "content" && intent.Data.Host == Provider.CalendarContract.Authority,
            Provider.Settings.ActionApplicationDetailsSettings or Provider.Settings.ActionLocationSourceSettings => true,
            _ => false,
        };

        private static void Launch(Activity activity, ActivityFlags flags)
        {
            if (flags.HasFlag(ActivityFlags.NewTask | ActivityFlags.ClearTask))
            {
                foreach (var old in Stack.ToArray()) Destroy(old);
            }
            var previous = TopActivity;
            if (previous?.Resumed == true) previous.PerformPause();
            Stack.Add(activity);
            activity.PerformCreate();
            if (!activity.IsFinishing)
            {
                activity.PerformStart();
                activity.PerformResume();
            }
            if (previous is { Started: true } && Stack.Contains(previous)) previous.PerformStop();
        }

        internal static void FinishActivity(Activity activity)
        {
            if (!Stack.Contains(activity)) return;
            var wasTop = TopActivity == activity;
            if (activity.Resumed) activity.PerformPause();
            Stack.Remove(activity);
            var caller = activity.Caller;
            var top = TopActivity;
            if (wasTop && top != null && !top.Started) top.PerformStart();
            if (caller != null && Stack.Contains(caller)) caller.PerformActivityResult(activity.RequestCode, activity.ResultCode, activity.ResultData);
            if (wasTop && top != null && !top.Resumed) top.PerformResume();
            if (activity.Started) activity.PerformStop();
            activity.PerformDestroy();
        }

        private static void Destroy(Activity activity)
        {
            if (activity.Resumed) activity.PerformPause();
            if (activity.Started) activity.PerformStop();
            Stack.Remove(activity);
            activity.PerformDestroy();
        }
    }
}
