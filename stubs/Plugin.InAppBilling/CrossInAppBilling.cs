// Stand-in for Plugin.InAppBilling's CrossInAppBilling, IInAppBilling and its implementation: a store with nothing bought.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Plugin.InAppBilling
{
    public static class CrossInAppBilling
    {
        private static IInAppBilling _current;

        public static bool IsSupported => true;

        public static IInAppBilling Current => _current ??= new InAppBillingImplementation();
    }

    public interface IInAppBilling
    {
        bool IsConnected { get; }
        Task<bool> ConnectAsync(bool enablePendingPurchases = true);
        Task DisconnectAsync();
        Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType);
        Task<IEnumerable<InAppBillingPurchase>> GetPurchasesHistoryAsync(ItemType itemType);
        Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string obfuscatedAccountId = null, string obfuscatedProfileId = null, string subOfferToken = null);
        Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(ItemType itemType, params string[] productIds);
        Task<bool> ConsumePurchaseAsync(string productId, string transactionIdentifier);
        Task<IEnumerable<(string Id, bool Success)>> FinalizePurchaseAsync(params string[] transactionIdentifier);
    }

    public class InAppBillingImplementation : IInAppBilling
    {
        /// <summary>Stand-in control: the store's purchases. Empty ("not bought"); only a test fills it.</summary>
        internal static readonly List<(ItemType ItemType, InAppBillingPurchase Purchase)> TestPurchases = new();

        public bool IsConnected { get; private set; }

        /// <summary>
        /// Always reports a connection here, while the plugin's result depends on reaching the
        /// store's billing service.
        /// </summary>
        public Task<bool> ConnectAsync(bool enablePendingPurchases = true) => Task.FromResult(IsConnected = true);

        public Task DisconnectAsync()
        {
            IsConnected = false;
            return Task.CompletedTask;
        }

        public Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType)
        {
            lock (TestPurchases)
            {
                // The store keeps one-time and consumable products together ("inapp"), subscriptions apart ("subs").
                var subs = itemType == ItemType.Subscription;
                return Task.FromResult<IEnumerable<InAppBillingPurchase>>(
                    TestPurchases.Where(p => (p.ItemType == ItemType.Subscription) == subs).Select(p => p.Purchase).ToList());
            }
        }

        /// <summary>
        /// Gives the same list as GetPurchasesAsync here, while the plugin asks the store for past
        /// purchases.
        /// </summary>
        public Task<IEnumerable<InAppBillingPurchase>> GetPurchasesHistoryAsync(ItemType itemType) => GetPurchasesAsync(itemType);

        /// <summary>Nothing is paid here: the user backs out of the store's payment sheet.</summary>
        public Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string obfuscatedAccountId = null, string obfuscatedProfileId = null, string subOfferToken = null) =>
            Task.FromException<InAppBillingPurchase>(new InAppBillingPurchaseException(PurchaseError.UserCancelled));

        /// <summary>
        /// Any requested id gets a product with the fixed price $1.99 here, while the plugin
        /// returns only the products the store lists, with their prices.
        /// </summary>
        public Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(ItemType itemType, params string[] productIds) =>
            Task.FromResult<IEnumerable<InAppBillingProduct>>(
                productIds.Select(id => new InAppBillingProduct { ProductId = id, LocalizedPrice = "$1.99" }).ToList());

        public Task<bool> ConsumePurchaseAsync(string productId, string transactionIdentifier)
        {
            lock (TestPurchases)
            {
                return Task.FromResult(TestPurchases.RemoveAll(p => p.Purchase.ProductId == productId && p.Purchase.TransactionIdentifier == transactionIdentifier) > 0);
            }
        }

        public Task<IEnumerable<(string Id, bool Success)>> FinalizePurchaseAsync(params string[] transactionIdentifier)
        {
            lock (TestPurchases)
            {
                return Task.FromResult<IEnumerable<(string Id, bool Success)>>(transactionIdentifier.Select(id =>
                {
                    var found = TestPurchases.Where(p => p.Purchase.TransactionIdentifier == id).ToList();
                    found.ForEach(p => p.Purchase.IsAcknowledged = true);
                    return (id, found.Count > 0);
                }).ToList());
            }
        }
    }
}
