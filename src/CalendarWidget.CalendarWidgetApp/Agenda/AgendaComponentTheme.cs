/*
 * Holds one agenda text-colour setting and copies it onto any other object implementing the same
 * style interface.
 */
namespace CalendarWidget.CalendarWidgetApp.Agenda
{
    public class AgendaComponentTheme : IAgendaComponentStyle
    {
        public bool InheritTextColorFromCalendar { get; set; }

        public void ApplyTo(IAgendaComponentStyle configuration)
        {
            configuration.InheritTextColorFromCalendar = this.InheritTextColorFromCalendar;
        }
    }
}
