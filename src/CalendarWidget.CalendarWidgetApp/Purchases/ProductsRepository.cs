/*
 * A fixed catalogue of four billing products, each pairing an id from ProductIds with its item
 * type, plus a lookup by id.
 */
using Plugin.InAppBilling;
using System.Collections.Generic;
using System.Linq;

namespace CalendarWidget.CalendarWidgetApp.Purchases
{
    public static class ProductsRepository
    {
        public static ProductModel GetProduct(string productId)
        {
            // Returns null for an unknown id. Two entries with the same id would make
            // SingleOrDefault throw.
            return Products.SingleOrDefault(p => p.ProductId == productId);
        }
        
        public static IReadOnlyCollection<ProductModel> Products;
        
        static ProductsRepository()
        {
            // Runs once before the class is first used, so Products is filled before any lookup.
            Products = new List<ProductModel>() {
                new ProductModel() {ProductId = ProductIds.ProVersion, ItemType = ItemType.InAppPurchase},
                new ProductModel() {ProductId = ProductIds.Muffin, ItemType = ItemType.InAppPurchaseConsumable},
                new ProductModel() {ProductId = ProductIds.MuffinYearly, ItemType = ItemType.Subscription},
                new ProductModel() {ProductId = ProductIds.BasicSubscription, ItemType = ItemType.Subscription},
            };
        }
    }
}
