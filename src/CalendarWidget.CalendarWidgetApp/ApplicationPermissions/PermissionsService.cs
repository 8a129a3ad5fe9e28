/*
 * Checks and requests runtime permissions through Xamarin.Essentials, either by permission type or
 * through the app's Permission enum. The enum maps onto calendar read, calendar write and
 * location-when-in-use, and any unmapped value yields false. The synchronous variants block the
 * caller on the async ones via Result. A request first checks the current status and returns early
 * when it is already granted. Otherwise it asks the user on the main thread and logs the outcome.
 * The logger is resolved lazily from the application service provider on first use.
 */
using System;
using System.Threading.Tasks;
using CalendarWidget.ApplicationManager;
using CalendarWidget.Logging.Abstractions;
using Microsoft.Extensions.DependencyInjection;
using Xamarin.Essentials;
using static Xamarin.Essentials.Permissions;
using Permissions = Xamarin.Essentials.Permissions;

namespace CalendarWidget.CalendarWidgetApp.ApplicationPermissions
{
    public class PermissionsService
    {
        private static ILogger<PermissionsService>? _logger;
        /// <summary>
        /// Resolved only when something is first logged, so the static field stays null until then;
        /// GetRequiredService throws if no such logger is registered.
        /// </summary>
        private static ILogger<PermissionsService> Logger => _logger ??= ApplicationConstants.ServiceProvider.GetRequiredService<ILogger<PermissionsService>>();
        public static bool IsPermissionGranted<T>() where T : BasePermission, new() => IsPermissionGrantedAsync<T>().Result;

        public static async Task<bool> IsPermissionGrantedAsync<T>() where T : BasePermission, new()
        {
            var permissionStatus = await Permissions.CheckStatusAsync<T>();
            return permissionStatus == PermissionStatus.Granted;
        }

        public static bool IsPermissionGranted(Permission permission) => IsPermissionGrantedAsync(permission).Result;

        /// <summary>
        /// Location is checked as the when-in-use permission, and any other enum value is reported
        /// as not granted without asking the platform.
        /// </summary>
        public static async Task<bool> IsPermissionGrantedAsync(Permission permission) => permission switch
        {
            Permission.CalendarRead => await IsPermissionGrantedAsync<CalendarRead>(),
            Permission.CalendarWrite => await IsPermissionGrantedAsync<CalendarWrite>(),
            Permission.Location => await IsPermissionGrantedAsync<LocationWhenInUse>(),
            _ => false
        };

        public static async Task<bool> RequestAccess(Permission permission) => permission switch
        {
            Permission.CalendarRead => await RequestAccess<CalendarRead>(),
            Permission.CalendarWrite => await RequestAccess<CalendarWrite>(),
            Permission.Location => await RequestAccess<LocationWhenInUse>(),
            _ => false
        };

        public static async Task<bool> RequestAccess<T>() where T : BasePermission, new()
        {
            var permissionStatus = await Permissions.CheckStatusAsync<T>();

            var permissionName = $"Permission {typeof(T).FullName}";

            // An early return here avoids showing a system prompt for a permission the app already
            // holds.
            if (permissionStatus == PermissionStatus.Granted)
            {
                Logger.LogInfo($"{permissionName} is already {PermissionStatus.Granted}");
                return true;
            }

            Logger.LogInfo($"Requesting {permissionName}");
            // The permission dialog is raised from the main thread, and the awaited status comes
            // back from inside the lambda.
            var status = await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                Permissions.ShouldShowRationale<T>();

                return await Permissions.RequestAsync<T>();
            });

            Logger.LogInfo($"Requested {permissionName} result {status}");

            // Any status other than Granted, such as Denied or Unknown, counts as refused.
            return status == PermissionStatus.Granted;
        }
    }
}
