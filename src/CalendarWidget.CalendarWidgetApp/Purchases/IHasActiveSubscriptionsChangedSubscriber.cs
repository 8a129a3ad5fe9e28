/*
 * A subscriber with one parameterless OnChanged callback for active-subscription changes.
 */
namespace CalendarWidget.CalendarWidgetApp.Purchases
{
    public interface IHasActiveSubscriptionsChangedSubscriber
    {
        void OnChanged();
    }
}
