// Stand-in for Plugin.InAppBilling's enums, InAppBillingPurchase, InAppBillingProduct and InAppBillingPurchaseException.
using System;

namespace Plugin.InAppBilling
{
    public enum ItemType { InAppPurchase, InAppPurchaseConsumable, Subscription }

    public enum PurchaseState { Purchased, Canceled, Purchasing, Failed, Restored, Deferred, PaymentPending, Unknown }

    public enum ConsumptionState { NoYetConsumed, Consumed }

    public enum PurchaseError
    {
        BillingUnavailable, DeveloperError, ItemUnavailable, GeneralError, UserCancelled, AppStoreUnavailable,
        PaymentNotAllowed, PaymentInvalid, InvalidProduct, ProductRequestFailed, RestoreFailed, ServiceUnavailable,
        AlreadyOwned, NotOwned, FeatureNotSupported, ServiceDisconnected, ServiceTimeout,
    }

    public class InAppBillingPurchase
    {
        public string Id { get; set; }
        public string TransactionIdentifier { get; set; }
        public string PurchaseToken { get; set; }
        public string ProductId { get; set; }
        public int Quantity { get; set; } = 1;
        public PurchaseState State { get; set; }
        public ConsumptionState ConsumptionState { get; set; }
        public bool? IsAcknowledged { get; set; }

        public override string ToString() =>
            $"ProductId:{ProductId} | IsAcknowledged:{IsAcknowledged} | State:{State} | Id:{Id} | TransactionIdentifier:{TransactionIdentifier}";
    }

    public class InAppBillingProduct
    {
        public string ProductId { get; set; }
        public string Name { get; set; }
        public string LocalizedPrice { get; set; }
    }

    public class InAppBillingPurchaseException : Exception
    {
        public InAppBillingPurchaseException(PurchaseError error) : this(error, "Unable to process purchase.") { }

        public InAppBillingPurchaseException(PurchaseError error, string message) : base(message) => PurchaseError = error;

        public PurchaseError PurchaseError { get; }
    }
}
