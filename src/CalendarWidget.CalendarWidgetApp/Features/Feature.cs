namespace CalendarWidget.CalendarWidgetApp.Features
{
    /// <summary>
    /// Features that RequiredFeaturesAttribute can name; none is named yet.
    /// </summary>
    public enum Feature
    {
    }
}
