/*
 * A subscriber with one parameterless OnChanged callback for Pro-status changes.
 */
namespace CalendarWidget.CalendarWidgetApp.Purchases
{
    public interface IHasProChangedSubscriber
    {
        void OnChanged();
    }
}
