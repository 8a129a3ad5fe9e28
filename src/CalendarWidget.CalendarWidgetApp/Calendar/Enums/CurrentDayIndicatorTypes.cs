using CalendarWidget.CalendarWidgetApp.Attributes;

namespace CalendarWidget.CalendarWidgetApp.Calendar.Enums;

/// <summary>
/// The shape drawn behind today's date. Stored as int, so the values must not change.
/// </summary>
public enum CurrentDayIndicatorTypes
{
    [Title(TitleResourceId = Resource.String.CurrentDayIndicatorTypes_Rectangle)]
    Rectangle = 0,

    [Title(TitleResourceId = Resource.String.CurrentDayIndicatorTypes_Circle)]
    Circle = 1
}
