using System;
using Android.App;
using Android.Content;
using Android.Locations;
using Android.Provider;
using CalendarWidget.ApplicationManager;
using CalendarWidget.CalendarWidgetApp.Intents;
using CalendarWidget.Logging.Abstractions;

namespace CalendarWidget.CalendarWidgetApp.Location;

/// <summary>
/// Keeps the device's last known location for the sun grid. Location updates are delivered as a
/// broadcast with LocationUpdatedIntent.Action to the widget's provider, which stores them through
/// SetLastKnownLocation.
/// </summary>
internal static class LocationService
{
    /// <summary>
    /// The sun moves slowly, so a fix per hour or per kilometre is enough.
    /// </summary>
    private const long MinTimeMs = 60 * 60 * 1000;
    private const float MinDistanceMeters = 1000;

    public static class LocationUpdatedIntent
    {
        public const string Action = ApplicationConstants.PackageName + ".LocationService.LocationUpdated";
    }

    /// <summary>
    /// Null until a location has been stored.
    /// </summary>
    public static (double Latitude, double Longitude)? LastKnownLocation
    {
        get
        {
            var latitude = ApplicationDataManager.GetNullableDoubleValue(GetKey("Latitude"));
            var longitude = ApplicationDataManager.GetNullableDoubleValue(GetKey("Longitude"));
            if (latitude == null || longitude == null)
                return null;

            return (latitude.Value, longitude.Value);
        }
    }

    public static void RegisterLocationUpdates<T>(Type broadcastReceiverType, Context context, int appWidgetId, ILogger<T> logger)
    {
        if (context.GetSystemService(Context.LocationService) is not LocationManager locationManager)
        {
            logger.LogWarning("LocationManager is not resolved");
            return;
        }

        logger.LogInfo($"Registering location updates for widget {appWidgetId}");
        locationManager.RequestLocationUpdates(LocationManager.NetworkProvider, MinTimeMs, MinDistanceMeters,
            CreatePendingIntent(broadcastReceiverType, context, appWidgetId));
    }

    public static void UnRegisterLocationUpdates<T>(Type broadcastReceiverType, Context context, int appWidgetId, ILogger<T> logger)
    {
        if (context.GetSystemService(Context.LocationService) is not LocationManager locationManager)
            return;

        logger.LogInfo($"Removing location updates for widget {appWidgetId}");
        locationManager.RemoveUpdates(CreatePendingIntent(broadcastReceiverType, context, appWidgetId));
    }

    /// <summary>
    /// Stores the location that a location update broadcast carries; an intent without one is
    /// ignored.
    /// </summary>
    public static void SetLastKnownLocation(Intent intent)
    {
        var location = intent.GetParcelableExtra<Android.Locations.Location>(LocationManager.KeyLocationChanged);
        if (location == null)
            return;

        SetLastKnownLocation(location);
    }

    /// <summary>
    /// Stores the network provider's last known location, so the sun can be drawn before the
    /// first update arrives.
    /// </summary>
    public static void GetLocation<T>(ILogger<T> logger)
    {
        var locationManager = Application.Context.GetSystemService(Context.LocationService) as LocationManager;
        var location = locationManager?.GetLastKnownLocation(LocationManager.NetworkProvider);
        if (location == null)
        {
            logger.LogInfo("No last known location");
            return;
        }

        SetLastKnownLocation(location);
        logger.LogInfo("Last known location stored");
    }

    public static bool IsGeolocationEnabled(Context context)
    {
        return context.GetSystemService(Context.LocationService) is LocationManager locationManager &&
               locationManager.IsProviderEnabled(LocationManager.NetworkProvider);
    }

    public static void OpenSettings(Context context)
    {
        var intent = new Intent(Settings.ActionLocationSourceSettings);
        intent.SetFlags(ActivityFlags.NewTask);
        context.StartActivity(intent);
    }

    private static void SetLastKnownLocation(Android.Locations.Location location)
    {
        ApplicationDataManager.SetValue(GetKey("Latitude"), location.Latitude);
        ApplicationDataManager.SetValue(GetKey("Longitude"), location.Longitude);
    }

    /// <summary>
    /// The widget id is the request code, because extras are not part of PendingIntent matching.
    /// Mutable, so the system can add the location to the intent.
    /// </summary>
    private static PendingIntent CreatePendingIntent(Type broadcastReceiverType, Context context, int appWidgetId)
    {
        var intent = new Intent(context, broadcastReceiverType);
        intent.SetAction(LocationUpdatedIntent.Action);
        intent.PutExtra(IntentExtraKeys.AppWidgetId, appWidgetId);
        return PendingIntent.GetBroadcast(context, appWidgetId, intent, PendingIntentFlags.Mutable | PendingIntentFlags.UpdateCurrent);
    }

    private static string GetKey(string key)
    {
        return $"{typeof(LocationService).FullName}.{key}";
    }
}
