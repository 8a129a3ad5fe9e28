// Stand-in host: the app's main (UI) thread, a queue of work run by whichever thread pumps it
// (Android's Looper); Android.App.Application.SynchronizationContext posts to it.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;

namespace Android.StandIn
{
    public static partial class Host
    {
        private static readonly BlockingCollection<(SendOrPostCallback Callback, object? State)> MainQueue = new();
        private static readonly object PumpLock = new();
        private static int _pumpThreadId = -1;

        internal static readonly MainThreadContext MainContext = new();

        /// <summary>True on the thread that is pumping the main queue right now.</summary>
        public static bool IsMainThread => Environment.CurrentManagedThreadId == _pumpThreadId;

        /// <summary>Queues work for the main thread.</summary>
        public static void Post(Action action) => MainContext.Post(_ => action(), null);

        /// <summary>Runs the action on the main thread and lets the main thread settle.</summary>
        public static void RunOnMain(Action action)
        {
            if (IsMainThread)
            {
                action();
                return;
            }
            Post(action);
            RunUntilIdle();
        }

        /// <summary>
        /// Pumps the main queue on the calling thread until it has stayed empty for the quiet period
        /// (default 200 ms) and no thread-pool work is waiting, or for at most 30 s.
        /// </summary>
        public static void RunUntilIdle(TimeSpan? quiet = null) =>
            Pump(null, quiet ?? TimeSpan.FromMilliseconds(200), TimeSpan.FromSeconds(30));

        /// <summary>Pumps until done() is true (checked between items), the queue is quiet, or the cap passes.</summary>
        internal static void Pump(Func<bool>? done, TimeSpan quiet, TimeSpan cap)
        {
            if (IsMainThread) return;
            lock (PumpLock)
            {
                var previous = SynchronizationContext.Current;
                _pumpThreadId = Environment.CurrentManagedThreadId;
                SynchronizationContext.SetSynchronizationContext(MainContext);
                try
                {
                    var total = Stopwatch.StartNew();
                    var idle = Stopwatch.StartNew();
                    while (total.Elapsed < cap && done?.Invoke() != true)
                    {
                        if (MainQueue.TryTake(out var item, 20))
                        {
                            // An exception that escapes is an app crash on a phone: it is logged and the pump goes on.
                            try { item.Callback(item.State); }
                            catch (Exception e) { Util.Log.Error("AndroidRuntime", "FATAL EXCEPTION: main " + e); }
                            idle.Restart();
                        }
                        else if (ThreadPool.PendingWorkItemCount > 0) idle.Restart();
                        else if (done == null && idle.Elapsed >= quiet) break;
                    }
                }
                finally
                {
                    SynchronizationContext.SetSynchronizationContext(previous);
                    _pumpThreadId = -1;
                }
            }
        }

        internal sealed class MainThreadContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object? state) => MainQueue.Add((d, state));

            public override SynchronizationContext CreateCopy() => this;
        }
    }
}
