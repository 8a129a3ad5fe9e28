// Stand-in for Android.Appwidget (Mono.Android): AppWidgetManager (placed widgets, pinning, options,
// the last RemoteViews of each widget), AppWidgetProvider and AppWidgetHost. The placed widgets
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
        public const string ExtraAppwidgetOptions = "appWidgetOptions";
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
            var update = new Intent(ActionAppwidgetUpdate).SetComponent(new ComponentName(Host.PackageName, type.FullName!));
            update.PutExtra(ExtraAppwidgetIds, new[] { id });
            Host.SendBroadcast(update);
            var configure = new Intent(ActionAppwidgetConfigure);
            configure.PutExtra(ExtraAppwidgetId, id);
            configure.SetFlags(ActivityFlags.NewTask);
            try { Host.StartActivity(Application.Context, configure, -1); }
            catch (ActivityNotFoundException) { }
            var result = new Intent();
            result.PutExtra(ExtraAppwidgetId, id);
            successCallback?.Send(result);
            return true;
        }

        public void UpdateAppWidget(int appWidgetId, RemoteViews? views)
        {
            var widget = Host.Widgets.FirstOrDefault(w => w.Id == appWidgetId);
            if (widget != null) widget.Views = views;
        }

        public Bundle? GetAppWidgetOptions(int appWidgetId) => new(Host.Widgets.FirstOrDefault(w => w.Id == appWidgetId)?.Options);

        /// <summary>Merges the options and sends the provider APPWIDGET_UPDATE_OPTIONS.</summary>
        public void UpdateAppWidgetOptions(int appWidgetId, Bundle? options)
        {
            var widget = Host.Widgets.FirstOrDefault(w => w.Id == appWidgetId);
            if (widget == null) return;
            if (options != null) widget.Options.PutAll(options);
            var intent = new Intent(ActionAppwidgetOptionsChanged).SetComponent(new ComponentName(Host.PackageName, widget.Provider.FullName!));
            intent.PutExtra(ExtraAppwidgetId, appWidgetId);
            Host.SendBroadcast(intent);
        }
    }

    public partial class AppWidgetProvider : BroadcastReceiver
    {
        /// <summary>Dispatches the widget broadcasts to the callbacks, as Android does.</summary>
        public override void OnReceive(Context? context, Intent? intent)
        {
            switch (intent?.Action)
            {
                case AppWidgetManager.ActionAppwidgetUpdate when intent.GetIntArrayExtra(AppWidgetManager.ExtraAppwidgetIds) is { Length: > 0 } ids:
                    OnUpdate(context, AppWidgetManager.GetInstance(context), ids);
                    break;
                case AppWidgetManager.ActionAppwidgetDeleted when intent.GetIntExtra(AppWidgetManager.ExtraAppwidgetId, 0) is var id and not 0:
                    OnDeleted(context, new[] { id });
                    break;
            }
        }

        public virtual void OnUpdate(Context? context, AppWidgetManager? appWidgetManager, int[]? appWidgetIds) { }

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
