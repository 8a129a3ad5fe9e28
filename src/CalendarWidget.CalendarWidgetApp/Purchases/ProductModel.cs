/*
 * Pairs a billing product id with its in-app billing item type.
 */
using Plugin.InAppBilling;

namespace CalendarWidget.CalendarWidgetApp.Purchases
{
    public class ProductModel
    {
        public string ProductId { get; set; }
        public ItemType ItemType { get; set; }
    }
}
