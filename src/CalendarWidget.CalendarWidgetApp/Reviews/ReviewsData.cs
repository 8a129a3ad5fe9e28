/*
 * Keeps one persisted flag for the review prompt. It is stored under the class's full name plus
 * the property name and reads false until it is set.
 */
using CalendarWidget;
using CalendarWidget.ApplicationManager;

namespace CalendarWidget.CalendarWidgetApp.Reviews
{
    public static class ReviewsData
    {
        public static bool WasShown
        {
            get => ApplicationDataManager.GetBoolValue(GetKey(nameof(WasShown)), false);
            set => ApplicationDataManager.SetValue(GetKey(nameof(WasShown)), value);
        }

        private static string GetKey(string key)
        {
            return $"{typeof(ReviewsData).FullName}.{key}";
        }
    }
}
