namespace CalendarWidget.CalendarWidgetApp.ApplicationPermissions
{
    /// <summary>
    /// Passed between activities as int, so the values must not change.
    /// </summary>
    public enum Permission
    {
        CalendarRead = 0,
        CalendarWrite = 1,
        Location = 2
    }
}
