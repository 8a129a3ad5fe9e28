// Stand-in for Xamarin.Essentials.Platform (Android): the current activity and the permission results it forwards.
using Android.App;
using Android.Content.PM;
using Android.OS;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        private static Activity _activity;

        internal static Activity CurrentActivity => _activity ?? throw new System.NullReferenceException(
            "The current Activity can not be detected. Ensure that you have called Init in your Activity or Application class.");

        /// <summary>
        /// Keeps only this activity; Essentials also follows later activities through lifecycle
        /// callbacks.
        /// </summary>
        public static void Init(Activity activity, Bundle bundle) => _activity = activity;

        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) =>
            Permissions.OnRequestPermissionsResult(requestCode, permissions, grantResults);
    }
}
