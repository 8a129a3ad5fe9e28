// Stand-in for Android.Content.BroadcastReceiver and ActivityNotFoundException (Mono.Android).
// The host creates a new receiver for each broadcast and calls OnReceive on the main thread.
namespace Android.Content
{
    public abstract partial class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context? context, Intent? intent);
    }

    public partial class ActivityNotFoundException : Java.Lang.RuntimeException
    {
        public ActivityNotFoundException(string? name) : base(name) { }
    }
}
