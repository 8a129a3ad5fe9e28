/*
 * Product id strings that serve as keys for the billing catalogue built in ProductsRepository.
 */
namespace CalendarWidget.CalendarWidgetApp.Purchases
{
    public static class ProductIds
    {
        
        public static string ProVersion = "pro_version";
        public static string Muffin = "muffin";
        public static string MuffinYearly = "muffin_yearly";
        public static string BasicSubscription = "basic_subscription";
    }
}
