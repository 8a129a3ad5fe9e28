/*
 * Widget-wide style: a background colour that can be switched on, and a default text colour.
 */
namespace CalendarWidget.CalendarWidgetApp.Widget;

public interface IWidgetStyle
{
    bool BackgroundColorEnabled { get; set; }
    int BackgroundColor { get; set; }
    int DefaultTextColor { get; set; }
}
