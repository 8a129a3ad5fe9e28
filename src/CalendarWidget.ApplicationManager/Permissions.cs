/*
 * Holds Android permission names as string constants.
 */
namespace CalendarWidget.ApplicationManager {
    public static class Permissions {
        public const string BindJobService = "android.permission.BIND_JOB_SERVICE";
        public const string BindRemoteViews = "android.permission.BIND_REMOTEVIEWS";
        public const string ReceiveBootCompleted = "android.permission.RECEIVE_BOOT_COMPLETED";
    }
}
