/*
 * Agenda style: whether rows take their calendar's colour as text colour.
 */
namespace CalendarWidget.CalendarWidgetApp.Agenda
{
    public interface IAgendaComponentStyle
    {
        bool InheritTextColorFromCalendar { get; set; }
    }
}
