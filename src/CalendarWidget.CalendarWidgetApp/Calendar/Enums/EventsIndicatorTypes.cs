using CalendarWidget.CalendarWidgetApp.Attributes;

namespace CalendarWidget.CalendarWidgetApp.Calendar.Enums;

/// <summary>
/// How a day cell marks its events. Stored as int, so the values must not change.
/// </summary>
public enum EventsIndicatorTypes
{
    [Title(TitleResourceId = Resource.String.EventsIndicatorTypes_None)]
    None = 0,

    [Title(TitleResourceId = Resource.String.EventsIndicatorTypes_Dots)]
    Dots = 1,

    [Title(TitleResourceId = Resource.String.EventsIndicatorTypes_Bar)]
    Bar = 2
}
