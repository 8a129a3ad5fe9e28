// Stand-in for Android.Appwidget (Mono.Android): AppWidgetManager (placed widgets, pinning, options
// broadcasts, the last RemoteViews of each widget), AppWidgetProvider and AppWidgetHost. The placed widgets
// are the launcher's, kept by the host (StandIn/Widgets.cs).
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.StandIn;
using Android.Widget;

namespace Android.Appwidget
{
    public partial class AppWidgetManager : Java.Lang.Object
    {
        public const string ActionAppwidgetConfigure = "android.appwidget.action.APPWIDGET_CONFIGURE";
        public const string ActionAppwidgetDeleted = "android.appwidget.action.APPWIDGET_DELETED";
        public const string ActionAppwidgetOptionsChanged = "android.appwidget.action.APPWIDGET_UPDATE_OPTIONS";
        public const string ActionAppwidgetUpdate = "android.appwidget.action.APPWIDGET_UPDATE";
        public const string ExtraAppwidgetId = "appWidgetId";
        public const string ExtraAppwidgetIds = "appWidgetIds";
        public const int InvalidAppwidgetId = 0;
        public const string MetaDataAppwidgetProvider = "android.appwidget.provider";

        private static readonly AppWidgetManager Instance = new();

        public static AppWidgetManager? GetInstance(Context? context) => Instance;

        public bool IsRequestPinAppWidgetSupported => Host.PinSupported;

        public int[]? GetAppWidgetIds(ComponentName? provider)
        {
            var type = Host.FindComponentType(provider?.ClassName ?? "");
            return Host.Widgets.Where(w => w.Provider == type).Select(w => w.Id).ToArray();
        }

        /// <summary>
        /// The launcher places the widget at once (the user accepts): a new id is bound to the provider,
        /// which gets APPWIDGET_UPDATE; the app's activity filtering APPWIDGET_CONFIGURE is started for
        /// it; then the success callback is sent.
        /// </summary>
        public bool RequestPinAppWidget(ComponentName provider, Bundle? extras, PendingIntent? successCallback)
        {
            if (!Host.PinSupported) return false;
            var type = Host.FindComponentType(provider.ClassName)!;
            var id = Host.PlaceWidget(type);
            Host.SendBroadcast(new Intent(Application.Context, type).SetAction(ActionAppwidgetUpdate).PutExtra(ExtraAppwidgetIds, new[] { id }));
            try { Host.StartActivity(Application.Context, new Intent(ActionAppwidgetConfigure).PutExtra(ExtraAppwidgetId, id).SetFlags(ActivityFlags.NewTask), -1); }
            catch (ActivityNotFoundException) { }
            successCallback?.Send(new Intent().PutExtra(ExtraAppwidgetId, id));
            return true;
        }

        public void UpdateAppWidget(int appWidgetId, RemoteViews? views)
        {
            if (Host.FindWidget(appWidgetId) is { } widget) widget.Views = views;
        }

        /// <summary>Sends the provider APPWIDGET_UPDATE_OPTIONS (nothing reads the options back, so they are not kept).</summary>
        public void UpdateAppWidgetOptions(int appWidgetId, Bundle? options)
        {
            if (Host.FindWidget(appWidgetId) is { } widget) Host.SendBroadcast(Host.WidgetIntent(ActionAppwidgetOptionsChanged, widget));
        }
    }

    public partial class AppWidgetProvider : BroadcastReceiver
    {
        /// <summary>Dispatches APPWIDGET_DELETED to OnDeleted, as Android does (the app overrides no other callback).</summary>
        public override void OnReceive(Context? context, Intent? intent)
        {
            if (intent?.Action == AppWidgetManager.ActionAppwidgetDeleted && intent.GetIntExtra(AppWidgetManager.ExtraAppwidgetId, 0) is var id and not 0)
                OnDeleted(context, new[] { id });
        }

        public virtual void OnDeleted(Context? context, int[]? appWidgetIds) { }
    }

    public partial class AppWidgetHost : Java.Lang.Object
    {
        public AppWidgetHost(Context? context, int hostId) { }

        /// <summary>Takes the next widget id (ids are shared by all hosts).</summary>
        public int AllocateAppWidgetId() => Host.AllocateWidgetId();

        /// <summary>Removes the widget; its provider gets APPWIDGET_DELETED.</summary>
        public void DeleteAppWidgetId(int appWidgetId) => Host.RemoveWidget(appWidgetId);
    }
}
