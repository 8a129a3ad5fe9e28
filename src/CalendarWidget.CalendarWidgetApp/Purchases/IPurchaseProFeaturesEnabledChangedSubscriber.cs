/*
 * A subscriber with one parameterless OnChanged callback for this purchase setting.
 */
namespace CalendarWidget.CalendarWidgetApp.Purchases
{
    public interface IPurchaseProFeaturesEnabledChangedSubscriber
    {
        void OnChanged();
    }
}
