/*
 * Holds the calendar part of a theme as settable properties with defaults, and copies them onto
 * any ICalendarComponentStyle through ApplyTo. Colours are ARGB ints built from
 * Android.Graphics.Color. ApplyTo passes the four background colours (header, grid header, weekend
 * and week days) through SetTransparency with the caller's percentage and copies each other value
 * unchanged. It assigns all 24 properties of the interface, so it overwrites the whole target
 * style, and a property added to the interface needs a matching line in ApplyTo.
 */
using Android.Graphics;
using CalendarWidget.CalendarWidgetApp.Calendar.Enums;
using CalendarWidget.CalendarWidgetApp.Utils;

namespace CalendarWidget.CalendarWidgetApp.Calendar;

/// <summary>
/// The calendar part of a theme. The defaults are those of CalendarComponentConfiguration, because
/// ApplyTo copies every property, also the ones a theme leaves unset.
/// </summary>
public class CalendarComponentTheme : ICalendarComponentStyle
{
    /// <summary>
    /// Custom colours start switched off; CurrentDayBackgroundColorEnabled is the only flag that
    /// defaults to true.
    /// </summary>
    public bool HeaderBackgroundColorEnabled { get; set; }
    /// <summary>
    /// Color(r, g, b, a) here is black at alpha 170 of 255, about two-thirds opaque; ToArgb packs
    /// it into one 0xAARRGGBB int.
    /// </summary>
    public int HeaderBackgroundColor { get; set; } = new Color(0, 0, 0, 170).ToArgb();
    public bool HeaderTextColorEnabled { get; set; }
    /// <summary>
    /// Color.Rgb sets alpha to 255, so the default text colours are opaque white.
    /// </summary>
    public int HeaderTextColor { get; set; } = Color.Rgb(255, 255, 255).ToArgb();
    public bool GridLinesEnabled { get; set; }
    /// <summary>
    /// The default grid lines are a light yellow at alpha 192 of 255.
    /// </summary>
    public int GridLinesColor { get; set; } = new Color(255, 255, 176, 192).ToArgb();
    public bool GridHeaderBackgroundColorEnabled { get; set; }
    public int GridHeaderBackgroundColor { get; set; } = new Color(0, 0, 0, 170).ToArgb();
    public bool GridHeaderTextColorEnabled { get; set; }
    public int GridHeaderTextColor { get; set; } = Color.Rgb(255, 255, 255).ToArgb();
    public bool CurrentDayBackgroundColorEnabled { get; set; } = true;
    /// <summary>
    /// The default current-day background is light green at alpha 68, about a quarter opaque, so
    /// the day's number stays readable over it.
    /// </summary>
    public int CurrentDayBackgroundColor { get; set; } = new Color(204, 255, 204, 68).ToArgb();
    public CurrentDayIndicatorTypes CurrentDayIndicator { get; set; } = CurrentDayIndicatorTypes.Rectangle;
    public bool CurrentDayTextColorEnabled { get; set; }
    public int CurrentDayTextColor { get; set; } = Color.Rgb(255, 255, 255).ToArgb();
    public bool WeekendDaysBackgroundColorEnabled { get; set; }
    public int WeekendDaysBackgroundColor { get; set; } = new Color(255, 104, 104, 51).ToArgb();
    public bool WeekendDaysTextColorEnabled { get; set; }
    public int WeekendDaysTextColor { get; set; } = Color.Rgb(255, 255, 255).ToArgb();
    public bool WeekDaysBackgroundColorEnabled { get; set; }
    public int WeekDaysBackgroundColor { get; set; } = new Color(209, 209, 255, 51).ToArgb();
    public bool WeekDaysTextColorEnabled { get; set; }
    public int WeekDaysTextColor { get; set; } = Color.Rgb(255, 255, 255).ToArgb();
    public EventsIndicatorTypes EventsIndicator { get; set; } = EventsIndicatorTypes.Dots;

    /// <summary>
    /// Copies the theme onto the configuration. As WidgetTheme does for the widget background, the
    /// chosen transparency replaces the alpha of the background colours (header, grid header,
    /// weekend and week days); text, grid-line and current-day colours keep the theme's alpha.
    /// </summary>
    public void ApplyTo(ICalendarComponentStyle configuration, int transparencyPercentage)
    {
        configuration.HeaderBackgroundColorEnabled = HeaderBackgroundColorEnabled;
        // The header background goes through SetTransparency, while its text colour on the next
        // lines is copied with its alpha untouched.
        configuration.HeaderBackgroundColor = HeaderBackgroundColor.ToColor().SetTransparency(transparencyPercentage).ToArgb();
        configuration.HeaderTextColorEnabled = HeaderTextColorEnabled;
        configuration.HeaderTextColor = HeaderTextColor;
        configuration.GridLinesEnabled = GridLinesEnabled;
        configuration.GridLinesColor = GridLinesColor;
        configuration.GridHeaderBackgroundColorEnabled = GridHeaderBackgroundColorEnabled;
        configuration.GridHeaderBackgroundColor = GridHeaderBackgroundColor.ToColor().SetTransparency(transparencyPercentage).ToArgb();
        configuration.GridHeaderTextColorEnabled = GridHeaderTextColorEnabled;
        configuration.GridHeaderTextColor = GridHeaderTextColor;
        configuration.CurrentDayBackgroundColorEnabled = CurrentDayBackgroundColorEnabled;
        // The current-day background is copied as it is, so unlike the four other background
        // colours it ignores transparencyPercentage.
        configuration.CurrentDayBackgroundColor = CurrentDayBackgroundColor;
        configuration.CurrentDayIndicator = CurrentDayIndicator;
        configuration.CurrentDayTextColorEnabled = CurrentDayTextColorEnabled;
        configuration.CurrentDayTextColor = CurrentDayTextColor;
        configuration.WeekendDaysBackgroundColorEnabled = WeekendDaysBackgroundColorEnabled;
        configuration.WeekendDaysBackgroundColor = WeekendDaysBackgroundColor.ToColor().SetTransparency(transparencyPercentage).ToArgb();
        configuration.WeekendDaysTextColorEnabled = WeekendDaysTextColorEnabled;
        configuration.WeekendDaysTextColor = WeekendDaysTextColor;
        configuration.WeekDaysBackgroundColorEnabled = WeekDaysBackgroundColorEnabled;
        configuration.WeekDaysBackgroundColor = WeekDaysBackgroundColor.ToColor().SetTransparency(transparencyPercentage).ToArgb();
        configuration.WeekDaysTextColorEnabled = WeekDaysTextColorEnabled;
        configuration.WeekDaysTextColor = WeekDaysTextColor;
        configuration.EventsIndicator = EventsIndicator;
    }
}
