// Stand-in for Xamarin.Essentials.Permissions (Android): status from the device's grants, requests through the
// activity given to Platform.Init, answered by the device's permission prompt.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content.PM;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Only Denied and Granted exist here; Essentials also has Unknown, Disabled and Restricted.
    /// </summary>
    public enum PermissionStatus { Denied = 1, Granted = 3 }

    public static class Permissions
    {
        private static readonly Dictionary<int, TaskCompletionSource<Permission[]>> Pending = new();
        private static readonly HashSet<string> DeniedBefore = new();
        private static int _requestCode = 12000;

        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new() =>
            new TPermission().CheckStatusAsync();

        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new() =>
            new TPermission().RequestAsync();

        public static bool ShouldShowRationale<TPermission>() where TPermission : BasePermission, new() =>
            new TPermission().ShouldShowRationale();

        internal static void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            lock (Pending)
            {
                for (var i = 0; i < permissions.Length && i < grantResults.Length; i++)
                {
                    if (grantResults[i] == Permission.Granted) DeniedBefore.Remove(permissions[i]);
                    else DeniedBefore.Add(permissions[i]);
                }

                if (Pending.Remove(requestCode, out var request)) request.TrySetResult(grantResults);
            }
        }

        public abstract class BasePermission
        {
            public abstract Task<PermissionStatus> CheckStatusAsync();
            public abstract Task<PermissionStatus> RequestAsync();
            public abstract bool ShouldShowRationale();
        }

        public class BasePlatformPermission : BasePermission
        {
            public virtual (string androidPermission, bool isRuntime)[] RequiredPermissions => [];

            private string[] Names => RequiredPermissions.Select(p => p.androidPermission).ToArray();

            /// <summary>
            /// No manifest check here; Essentials throws when a required permission is not declared
            /// in the manifest.
            /// </summary>
            public override Task<PermissionStatus> CheckStatusAsync() => Task.FromResult(
                Names.All(n => Android.App.Application.Context.CheckSelfPermission(n) == Permission.Granted) ? PermissionStatus.Granted : PermissionStatus.Denied);

            public override async Task<PermissionStatus> RequestAsync()
            {
                if (await CheckStatusAsync() == PermissionStatus.Granted) return PermissionStatus.Granted;

                var request = new TaskCompletionSource<Permission[]>();
                int requestCode;
                lock (Pending) Pending.Add(requestCode = ++_requestCode, request);
                Platform.CurrentActivity.RequestPermissions(Names, requestCode);
                var results = await request.Task;
                return results.Length > 0 && results.All(r => r == Permission.Granted) ? PermissionStatus.Granted : PermissionStatus.Denied;
            }

            /// <summary>
            /// Answers from denials that OnRequestPermissionsResult recorded, not from Android's
            /// ShouldShowRequestPermissionRationale as Essentials does.
            /// </summary>
            public override bool ShouldShowRationale()
            {
                lock (Pending) return Names.Any(DeniedBefore.Contains);
            }
        }

        public class CalendarRead : BasePlatformPermission
        {
            public override (string androidPermission, bool isRuntime)[] RequiredPermissions => [("android.permission.READ_CALENDAR", true)];
        }

        public class CalendarWrite : BasePlatformPermission
        {
            public override (string androidPermission, bool isRuntime)[] RequiredPermissions => [("android.permission.WRITE_CALENDAR", true)];
        }

        public class LocationWhenInUse : BasePlatformPermission
        {
            public override (string androidPermission, bool isRuntime)[] RequiredPermissions =>
                [("android.permission.ACCESS_COARSE_LOCATION", true), ("android.permission.ACCESS_FINE_LOCATION", true)];
        }
    }
}
