/*
 * Maps true to Visible and false to Gone, which also removes the view from layout.
 */
using Android.Views;

namespace CalendarWidget.CalendarWidgetApp.Utils;

public static class Visibility
{
    public static ViewStates ToVisibility(this bool isVisible)
    {
        return isVisible ? ViewStates.Visible : ViewStates.Gone;
    }
}
