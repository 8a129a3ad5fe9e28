using AndroidX.AppCompat.App;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace CalendarWidget.CalendarWidgetApp.Fragments;

internal static class FragmentManager
{
    /// <summary>
    /// Puts the fragment into the container, replacing whatever fragment it held.
    /// </summary>
    public static void AddFragment(AppCompatActivity activity, int containerId, Fragment fragment)
    {
        // SupportFragmentManager is AndroidX.Fragment.App.FragmentManager, not this class.
        activity.SupportFragmentManager.BeginTransaction().Replace(containerId, fragment).Commit();
    }
}
