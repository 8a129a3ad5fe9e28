// Stand-in for Plugin.InAppBilling's enums, InAppBillingPurchase, InAppBillingProduct and InAppBillingPurchaseException.
using System;

namespace Plugin.InAppBilling
{
    public enum ItemType { InAppPurchase, InAppPurchaseConsumable, Subscription }

    public enum PurchaseState { Purchased = 0, Deferred = 5, PaymentPending = 6 }

    public enum ConsumptionState { NoYetConsumed }

    /// <summary>
    /// Holds only some of the plugin's PurchaseError values; the plugin defines more.
    /// </summary>
    public enum PurchaseError
    {
        BillingUnavailable = 0, UserCancelled = 4, AppStoreUnavailable = 5, PaymentNotAllowed = 6, PaymentInvalid = 7,
    }

    public class InAppBillingPurchase
    {
        public string TransactionIdentifier { get; set; }
        public string ProductId { get; set; }
        public int Quantity { get; set; } = 1;
        public PurchaseState State { get; set; }
        public ConsumptionState ConsumptionState { get; set; }
        public bool? IsAcknowledged { get; set; }

        public override string ToString() =>
            $"ProductId:{ProductId} | IsAcknowledged:{IsAcknowledged} | State:{State} | TransactionIdentifier:{TransactionIdentifier}";
    }

    public class InAppBillingProduct
    {
        public string ProductId { get; set; }
        public string LocalizedPrice { get; set; }
    }

    public class InAppBillingPurchaseException : Exception
    {
        public InAppBillingPurchaseException(PurchaseError error) : base("Unable to process purchase.") => PurchaseError = error;

        public PurchaseError PurchaseError { get; }
    }
}
