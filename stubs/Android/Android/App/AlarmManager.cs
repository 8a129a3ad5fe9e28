// Stand-in for Android.App.AlarmManager (Mono.Android): keeps the alarms; the host delivers one on
// request (StandIn.Host.FireAlarm), since the stand-in device's clock does not run alarms itself.
using System.Collections.Generic;
using System.Linq;

namespace Android.App
{
    public enum AlarmType
    {
        RtcWakeup = 0,
    }

    public partial class AlarmManager : Java.Lang.Object
    {
        internal readonly List<StandIn.Alarm> Alarms = new();

        public void Set(AlarmType type, long triggerAtMillis, PendingIntent operation) => SetRepeating(type, triggerAtMillis, 0, operation);

        /// <summary>An alarm for an equal PendingIntent replaces the earlier one, as on Android.</summary>
        public void SetRepeating(AlarmType type, long triggerAtMillis, long intervalMillis, PendingIntent operation)
        {
            lock (Alarms)
            {
                Cancel(operation);
                Alarms.Add(new StandIn.Alarm(triggerAtMillis, intervalMillis, operation));
            }
        }

        public void Cancel(PendingIntent? operation)
        {
            lock (Alarms) Alarms.RemoveAll(a => a.Operation == operation);
        }
    }
}

namespace Android.StandIn
{
    /// <summary>An alarm set with AlarmManager.</summary>
    public sealed class Alarm(long triggerAtMillis, long intervalMillis, App.PendingIntent operation)
    {
        public long TriggerAtMillis { get; internal set; } = triggerAtMillis;
        public long IntervalMillis { get; } = intervalMillis;
        public App.PendingIntent Operation { get; } = operation;

        /// <summary>The intent the alarm sends.</summary>
        public Content.Intent Intent => Operation.Intent;
    }

    public static partial class Host
    {
        private static readonly App.AlarmManager AlarmManager = new();

        public static IReadOnlyList<Alarm> Alarms
        {
            get { lock (AlarmManager.Alarms) return AlarmManager.Alarms.OrderBy(a => a.TriggerAtMillis).ToList(); }
        }

        /// <summary>
        /// Delivers the earliest alarm whose action contains the key (as if its time had come): a
        /// one-time alarm is removed, a repeating one moves on by its interval. Returns false when none matches.
        /// </summary>
        public static bool FireAlarm(string key)
        {
            var alarm = Alarms.FirstOrDefault(a => a.Intent.Action?.Contains(key, System.StringComparison.OrdinalIgnoreCase) == true);
            if (alarm == null) return false;
            lock (AlarmManager.Alarms)
            {
                if (alarm.IntervalMillis > 0) alarm.TriggerAtMillis += alarm.IntervalMillis;
                else AlarmManager.Alarms.Remove(alarm);
            }
            Post(() => alarm.Operation.Send());
            RunUntilIdle();
            return true;
        }
    }
}
