// Stand-in for Android.App.PendingIntent (Mono.Android): a token for sending an intent later.
// Identity, as on Android: request code, and the intent's action, data and component; extras are
// not compared. Asking again for an existing one returns it with its first extras kept, unless
// UpdateCurrent is given (replaces the extras).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;

namespace Android.App
{
    [Flags]
    public enum PendingIntentFlags
    {
        Mutable = 0x2000000,
        Immutable = 0x4000000,
        UpdateCurrent = 0x8000000,
    }

    public sealed partial class PendingIntent : Java.Lang.Object
    {
        private static readonly List<PendingIntent> Active = new();

        private readonly int _requestCode;

        private PendingIntent(int requestCode, Intent intent, PendingIntentFlags flags)
        {
            _requestCode = requestCode;
            Intent = intent;
            Flags = flags;
        }

        internal Intent Intent { get; }

        internal PendingIntentFlags Flags { get; }

        public static PendingIntent? GetBroadcast(Context? context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            lock (Active)
            {
                var existing = Active.FirstOrDefault(p => p._requestCode == requestCode
                    && p.Intent.Action == intent.Action && Equals(p.Intent.Data, intent.Data) && Equals(p.Intent.Component, intent.Component));
                if (existing != null)
                {
                    if (flags.HasFlag(PendingIntentFlags.UpdateCurrent)) existing.Intent.ReplaceExtras(intent);
                    return existing;
                }
                var created = new PendingIntent(requestCode, new Intent(intent), flags);
                Active.Add(created);
                return created;
            }
        }

        public void Send() => Send(null);

        public void Cancel()
        {
            lock (Active) Active.Remove(this);
        }

        /// <summary>
        /// Sends the intent, with the fill-in intent merged in unless the PendingIntent is immutable.
        /// A cancelled PendingIntent sends nothing.
        /// </summary>
        internal void Send(Intent? fillIn)
        {
            lock (Active)
                if (!Active.Contains(this)) return;
            var intent = new Intent(Intent);
            if (fillIn != null && !Flags.HasFlag(PendingIntentFlags.Immutable)) intent.FillIn(fillIn);
            StandIn.Host.SendBroadcast(intent);
        }
    }
}
