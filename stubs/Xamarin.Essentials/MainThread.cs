// Stand-in for Xamarin.Essentials.MainThread: the host's main thread is Android.App.Application.SynchronizationContext.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class MainThread
    {
        /// <summary>
        /// Compares synchronization contexts here; Essentials on Android checks for the main looper
        /// instead.
        /// </summary>
        public static bool IsMainThread => SynchronizationContext.Current == Android.App.Application.SynchronizationContext;

        public static Task<T> InvokeOnMainThreadAsync<T>(Func<Task<T>> funcTask)
        {
            if (IsMainThread) return funcTask();

            var tcs = new TaskCompletionSource<T>();
            Android.App.Application.SynchronizationContext.Post(async _ =>
            {
                try { tcs.TrySetResult(await funcTask()); }
                catch (Exception ex) { tcs.TrySetException(ex); }
            }, null);
            return tcs.Task;
        }
    }
}
