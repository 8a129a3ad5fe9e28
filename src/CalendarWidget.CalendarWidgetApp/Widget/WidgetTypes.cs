namespace CalendarWidget.CalendarWidgetApp.Widget;

/// <summary>
/// Stored as int per widget; 0 is what an unset widget reads back, so no type uses it.
/// </summary>
public enum WidgetTypes
{
    Calendar = 1,
    Agenda = 2,
    CalendarWithAgenda = 3
}
