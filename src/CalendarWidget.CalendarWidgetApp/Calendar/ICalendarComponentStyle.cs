/*
 * Declares the calendar part's style settings as read-write properties. For most elements there is
 * a flag that switches a custom colour on, paired with the ARGB colour itself; there are also the
 * current-day indicator shape and the events indicator. CalendarComponentTheme implements this and
 * copies each property onto another implementation in ApplyTo, so a member added here must be
 * copied there too.
 */
using CalendarWidget.CalendarWidgetApp.Calendar.Enums;

namespace CalendarWidget.CalendarWidgetApp.Calendar;

/// <summary>
/// The calendar part's style settings that a theme sets. Colours are ARGB ints.
/// </summary>
public interface ICalendarComponentStyle
{
    bool HeaderBackgroundColorEnabled { get; set; }
    int HeaderBackgroundColor { get; set; }
    bool HeaderTextColorEnabled { get; set; }
    int HeaderTextColor { get; set; }
    bool GridLinesEnabled { get; set; }
    int GridLinesColor { get; set; }
    bool GridHeaderBackgroundColorEnabled { get; set; }
    int GridHeaderBackgroundColor { get; set; }
    bool GridHeaderTextColorEnabled { get; set; }
    int GridHeaderTextColor { get; set; }
    bool CurrentDayBackgroundColorEnabled { get; set; }
    int CurrentDayBackgroundColor { get; set; }
    CurrentDayIndicatorTypes CurrentDayIndicator { get; set; }
    bool CurrentDayTextColorEnabled { get; set; }
    int CurrentDayTextColor { get; set; }
    bool WeekendDaysBackgroundColorEnabled { get; set; }
    int WeekendDaysBackgroundColor { get; set; }
    bool WeekendDaysTextColorEnabled { get; set; }
    int WeekendDaysTextColor { get; set; }
    bool WeekDaysBackgroundColorEnabled { get; set; }
    int WeekDaysBackgroundColor { get; set; }
    bool WeekDaysTextColorEnabled { get; set; }
    int WeekDaysTextColor { get; set; }
    EventsIndicatorTypes EventsIndicator { get; set; }
}
