// Stand-in for Android.App.Activity (Mono.Android): a screen; the host (StandIn/Activities.cs)
// drives its lifecycle on the main thread and keeps the back stack.
using System;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.App
{
    public enum Result
    {
        Canceled = 0,
        Ok = -1,
    }

    public partial class Activity : ContextWrapper
    {
        internal Activity? Caller;
        internal int RequestCode = -1;
        internal Result ResultCode = Result.Canceled;
        internal Intent? ResultData;
        internal bool Started;
        internal bool Resumed;
        internal View? ContentView;

        public string? Title { get; set; }

        public Intent? Intent { get; set; }

        public bool IsFinishing { get; private set; }

        public bool IsDestroyed { get; internal set; }

        protected virtual void OnCreate(Bundle? savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent? data) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Content.PM.Permission[] grantResults) { }

        public virtual void SetContentView(int layoutResID) => ContentView = LayoutInflater.From(this).Inflate(layoutResID, null);

        public virtual View? FindViewById(int id) => ContentView?.FindViewById(id);

        public T? FindViewById<T>(int id) where T : View => FindViewById(id) as T;

        public virtual void StartActivityForResult(Intent intent, int requestCode) => StandIn.Host.StartActivity(this, intent, requestCode);

        public void SetResult(Result resultCode) => SetResult(resultCode, null);

        public void SetResult(Result resultCode, Intent? data)
        {
            ResultCode = resultCode;
            ResultData = data;
        }

        public virtual void Finish()
        {
            if (IsFinishing) return;
            IsFinishing = true;
            StandIn.Host.Post(() => StandIn.Host.FinishActivity(this));
        }

        public void RunOnUiThread(Action action)
        {
            if (StandIn.Host.IsMainThread) action();
            else StandIn.Host.Post(action);
        }

        /// <summary>Asks the user (the device) for the permissions; the answer comes to OnRequestPermissionsResult.</summary>
        public void RequestPermissions(string[] permissions, int requestCode) => StandIn.Host.RequestPermissions(this, permissions, requestCode);

        // Lifecycle entry points for the host (the callbacks are protected, as on Android).
        internal void PerformCreate() => OnCreate(null);
        internal void PerformStart() { Started = true; OnStart(); }
        internal void PerformResume() { Resumed = true; OnResume(); }
        internal void PerformPause() { Resumed = false; OnPause(); }
        /// <summary>
        /// Stopping only clears Started in this stub and runs no stop callback, whereas Android
        /// calls OnStop on the activity.
        /// </summary>
        internal void PerformStop() => Started = false;
        /// <summary>
        /// Destroying also sets IsFinishing in this stub; on Android IsFinishing stays false when
        /// the system destroys an activity on which Finish was never called.
        /// </summary>
        internal void PerformDestroy() => IsFinishing = IsDestroyed = true;
        internal void PerformActivityResult(int requestCode, Result resultCode, Intent? data) => OnActivityResult(requestCode, resultCode, data);
    }
}
