// Stand-in for Android.Locations.LocationManager and Location (Mono.Android): fixes come from the
// device (StandIn.Host.DeliverLocation) and go to the PendingIntents registered for updates.
using System.Collections.Generic;
using Android.App;
using Android.Content;

namespace Android.Locations
{
    public partial class Location : Java.Lang.Object, OS.IParcelable
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public partial class LocationManager : Java.Lang.Object
    {
        public const string KeyLocationChanged = "location";
        public const string NetworkProvider = "network";

        internal readonly List<PendingIntent> Listeners = new();
        internal Location? LastKnown;

        /// <summary>Location services are always on on the stand-in device.</summary>
        public bool IsProviderEnabled(string provider) => true;

        /// <summary>Null without a location permission or before the first fix.</summary>
        public Location? GetLastKnownLocation(string provider) => StandIn.Host.HasLocationPermission ? LastKnown : null;

        public void RequestLocationUpdates(string provider, long minTimeMs, float minDistanceM, PendingIntent intent)
        {
            lock (Listeners) { if (!Listeners.Contains(intent)) Listeners.Add(intent); }
        }

        public void RemoveUpdates(PendingIntent intent)
        {
            lock (Listeners) Listeners.Remove(intent);
        }
    }
}

namespace Android.StandIn
{
    public static partial class Host
    {
        private static readonly Locations.LocationManager LocationManager = new();

        internal static bool HasLocationPermission =>
            IsGranted("android.permission.ACCESS_COARSE_LOCATION") || IsGranted("android.permission.ACCESS_FINE_LOCATION");

        /// <summary>
        /// A network location fix: with a location permission granted, every
        /// PendingIntent registered for updates is sent with the Location as extra "location"
        /// (dropped by immutable PendingIntents, as on Android).
        /// </summary>
        public static void DeliverLocation(double latitude, double longitude)
        {
            if (!HasLocationPermission) return;
            var location = new Locations.Location { Latitude = latitude, Longitude = longitude };
            LocationManager.LastKnown = location;
            App.PendingIntent[] listeners;
            lock (LocationManager.Listeners) listeners = LocationManager.Listeners.ToArray();
            foreach (var listener in listeners)
            {
                var fillIn = new Content.Intent();
                fillIn.PutExtra(Locations.LocationManager.KeyLocationChanged, location);
                Post(() => listener.Send(fillIn));
            }
            RunUntilIdle();
        }
    }
}
