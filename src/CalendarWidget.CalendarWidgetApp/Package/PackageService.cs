/*
 * Extension method that fetches this app's PackageInfo by its fixed package name, using whichever
 * PackageManager overload suits the device's API level.
 */
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace CalendarWidget.CalendarWidgetApp.Package;

static class PackageService
{
	public static PackageInfo GetPackageInfo(this Context context)
	{
		PackageInfo packageInfo;
#pragma warning disable CA1416 // Validate platform compatibility
		// Android 13 (Tiramisu) added the PackageInfoFlags overload, and older versions take int
		// flags; a null PackageManager makes the result null.
		if (Build.VERSION.SdkInt >= BuildVersionCodes.Tiramisu)
		{
			packageInfo = context.PackageManager?.GetPackageInfo("com.belmevo.calendarwidgetapp", PackageManager.PackageInfoFlags.Of(0));
		}
		else
		{
			packageInfo = context.PackageManager?.GetPackageInfo("com.belmevo.calendarwidgetapp", 0);
		}
#pragma warning restore CA1416 // Validate platform compatibility
		return packageInfo;
	}
}
