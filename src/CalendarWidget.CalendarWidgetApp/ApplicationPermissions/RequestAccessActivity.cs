/*
 * An activity started by intent that asks for a list of permissions one after another and then
 * closes itself. CreateIntent packs the permissions as an int array and an optional widget id into
 * the extras. OnCreate unpacks them and closes at once if none were given. Otherwise it awaits
 * each request in order and opens the app's system settings page whenever one is refused. Closing
 * sends the named widget an options update with an empty bundle, sets an OK result and finishes.
 * Platform permission results are forwarded to Xamarin.Essentials so its pending requests can
 * complete.
 */
using Android.App;
using Android.Appwidget;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Runtime;
using CalendarWidget.CalendarWidgetApp.Activities;
using CalendarWidget.CalendarWidgetApp.Intents;
using System.Linq;
using Xamarin.Essentials;

namespace CalendarWidget.CalendarWidgetApp.ApplicationPermissions;

[Activity(Label = "Request Access", Theme = "@style/AppTheme.NoActionBar", Exported = true)]
internal class RequestAccessActivity : BaseAppCompatActivity<RequestAccessActivity>
{
    private int? _appWidgetId;
    private Permission[]? _permissions;

    protected override async void OnCreate(Bundle? savedInstanceState)
    {
        base.OnCreate(savedInstanceState);
        // Essentials needs this activity registered before PermissionsService can raise permission
        // dialogs from it.
        Platform.Init(this, savedInstanceState);

        // A missing widget id reads as 0, the invalid id, and leaves no widget to refresh.
        _appWidgetId = Intent?.Extras?.GetInt(IntentExtraKeys.AppWidgetId) is int appWidgetId and not AppWidgetManager.InvalidAppwidgetId ? appWidgetId : null;
        var permissionIntegers = Intent?.Extras?.GetIntArray(IntentExtraKeys.Permissions);
        if (permissionIntegers?.Any() == true)
        {
            // Ints written by CreateIntent cast back to the same enum values; any other int
            // becomes an unnamed value that PermissionsService reports as not granted.
            _permissions = permissionIntegers.Select(p => (Permission) p).ToArray();
        }
        else
        {
            CloseActivity();
            return;
        }

        SetContentView(Resource.Layout.activity_settings);

        // Requests are awaited one at a time. A refusal opens settings, but the loop still moves
        // on to the next permission, and the activity closes after the last one whatever the
        // results.
        foreach (var permission in _permissions!)
        {
            var result = await PermissionsService.RequestAccess(permission);
            Logger.LogInfo($"Permissions granted: {result}");
            if (!result)
            {
                OpenApplicationSettings();
            }
        }

        CloseActivity();
    }

    private void OpenApplicationSettings()
    {
        var intent = new Intent("android.settings.APPLICATION_DETAILS_SETTINGS");
        // The settings page opened is the details page for this fixed package name.
        var uri = Uri.FromParts("package", "com.belmevo.calendarwidgetapp", null);
        intent.SetData(uri);
        StartActivity(intent);
    }

    public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] global::Android.Content.PM.Permission[] grantResults)
    {
        // Handing the result to Essentials is what lets the awaited RequestAsync inside
        // PermissionsService finish.
        Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        base.OnRequestPermissionsResult(requestCode, permissions, grantResults);

        if (permissions.Length == 0)
        {
            Logger.LogInfo("No permission results");
            return;
        }

        var resultText = "Request Permissions result: ";
        // grantResults is read at the same index as permissions, pairing each name with its
        // outcome.
        for (var i = 0; i < permissions.Length; i++)
        {
            resultText += $"{permissions[i]} {grantResults[i]}; ";
        }

        Logger.LogInfo(resultText);
    }

    private void CloseActivity()
    {
        UpdateWidget();
        SetResult(global::Android.App.Result.Ok);
        Finish();
    }

    private void UpdateWidget()
    {
        // Without a widget id, for example when the extra was absent and read back as 0, closing
        // does nothing widget-related.
        if (!_appWidgetId.HasValue)
        {
            return;
        }

        var appWidgetManager = AppWidgetManager.GetInstance(this);

        var appWidgetOptions = new Bundle();

        // An empty options bundle makes this call act only as a notice to the widget's provider
        // that it should refresh.
        appWidgetManager?.UpdateAppWidgetOptions(_appWidgetId.Value, appWidgetOptions);
    }

    public static Intent CreateIntent(Context packageContext, Permission permission, int? appWidgetId = null)
    {
        return CreateIntent(packageContext, new[] {permission}, appWidgetId);
    }

    /// <summary>
    /// The widget id extra is written only when one is supplied; OnCreate then treats its absence
    /// as no widget.
    /// </summary>
    public static Intent CreateIntent(Context packageContext, Permission[] permissions, int? appWidgetId = null)
    {
        var intent = new Intent(packageContext, typeof(RequestAccessActivity));
        if (appWidgetId.HasValue)
        {
            intent.PutExtra(IntentExtraKeys.AppWidgetId, appWidgetId.Value);
        }

        intent.PutExtra(IntentExtraKeys.Permissions, permissions.Select(p => (int) p).ToArray());

        return intent;
    }
}
