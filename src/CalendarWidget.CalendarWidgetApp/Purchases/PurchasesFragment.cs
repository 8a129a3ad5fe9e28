/*
 * Drives the in-app purchase screen: it shows or hides the buy and subscribe options from the
 * shared purchase flags, starts purchases through the billing plugin, and reconciles pending
 * purchases in the background. A click goes through MakePurchase, which holds a shared semaphore
 * and a billing connection, then hands a purchased item to ProcessPurchase. ProcessPurchase either
 * consumes the item or acknowledges it, then refreshes the flags in PurchasedProducts. Those flags
 * notify this fragment while it is resumed, and the fragment rebuilds its options. A 500 ms timer,
 * started on resume and on pending purchases, retries loading the subscription price and
 * processing owned purchases until both succeed or the retry limit is reached.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using CalendarWidget.CalendarWidgetApp.Fragments;
using CalendarWidget.CalendarWidgetApp.Utils;
using Plugin.InAppBilling;
using Timer = System.Timers.Timer;
namespace CalendarWidget.CalendarWidgetApp.Purchases
{
    internal class PurchasesFragment : BaseFragment<PurchasesFragment>, IHasProChangedSubscriber, IHasActiveSubscriptionsChangedSubscriber
    {
        /// <summary>
        /// Static, so it is shared by every instance of the fragment: only one MakePurchase runs at
        /// a time across the app, and a second click waits until the first has released it.
        /// </summary>
        private static readonly SemaphoreSlim Semaphore = new SemaphoreSlim(1, 1);
        private Timer _billingTimer;
        /// <summary>
        /// The limit on timer ticks: 200 ticks of 500 ms is about 100 seconds of waiting before the
        /// timer gives up, plus the time each tick spends on billing calls.
        /// </summary>
        private const int MaxBillingTimerCount = 200;
        private int _currentBillingTimerCount;
        /// <summary>
        /// Both flags are set once their step succeeds and are never reset in this class, so later
        /// timer runs on the same instance skip the finished steps.
        /// </summary>
        private bool _purchasesProcessed;
        private bool _productsProcessed;

        private View BuyProVersionContainer { get; set; }

        private View BuyMuffinContainer { get; set; }

        private View SubscribeBasicYearlyContainer { get; set; }

        private TextView SubscribeBasicYearlyDescription { get; set; }

        private View ConsumeProVersionContainer { get; set; }

        #region FragmentLifecycle

        public static async Task AddToActivity(AppCompatActivity activity, int containerId)
        {
            // The fragment is added only when billing reports enabled, so the purchase UI is
            // absent on devices where it is not.
            var isEnabled = await PurchasesService.IsBillingEnabled();

            if (isEnabled == false) return;

            Fragments.FragmentManager.AddFragment(activity, containerId, new PurchasesFragment());
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.PurchasesFragmentLayout, null);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            InitializeComponents(view);
            SetupComponents();
        }

        public override void OnResume()
        {
            // Subscribing in OnResume and removing in OnPause means change notifications reach the
            // fragment only while it is visible, and a paused fragment is not held by the
            // subscriber lists.
            PurchasedProducts.HasProChangedSubscribers.Add(this);
            PurchasedProducts.HasActiveSubscriptionsChangedSubscribers.Add(this);
            base.OnResume();
            // Each resume restarts the reconciliation so purchases completed while the app was
            // away are processed.
            StartPendingPurchasesTimer();
        }

        public override void OnPause()
        {
            base.OnPause();
            PurchasedProducts.HasProChangedSubscribers.Remove(this);
            PurchasedProducts.HasActiveSubscriptionsChangedSubscribers.Remove(this);
        }

        #endregion FragmentLifecycle

        private void InitializeComponents(View view)
        {
            BuyProVersionContainer = view.FindViewById(Resource.Id.BuyProVersionContainer);
            BuyMuffinContainer = view.FindViewById(Resource.Id.BuyMuffinContainer);
            SubscribeBasicYearlyContainer = view.FindViewById(Resource.Id.SubscribeBasicYearlyContainer);
            SubscribeBasicYearlyDescription = view.FindViewById<TextView>(Resource.Id.SubscribeBasicYearlyDescription);
            ConsumeProVersionContainer = view.FindViewById(Resource.Id.ConsumeProVersionContainer);
        }

        private void SetupComponents()
        {
            BuyProVersionContainer.Click += async (_, _) => await BuyProVersionContainer_Click();
            BuyMuffinContainer.Click += async (_, _) => await BuyMuffinContainer_Click();
            SubscribeBasicYearlyContainer.Click += async (_, _) => await SubscribeBasicYearlyContainer_Click();
            ConsumeProVersionContainer.Click += async (_, _) => await ConsumeProVersionContainer_Click();
            // Runs after the click handlers are wired so the initial visibility reflects the flags
            // as they are when the view is built.
            SetupBuyOptions();
        }

        private void SetupBuyOptions()
        {
            // Both flags are read once, so the three visibility choices below use the same
            // snapshot. For example, with Pro but no subscription, the muffin flag is true, the
            // subscription flag is true and the Pro flag is false.
            var hasActiveSubscriptions = PurchasedProducts.HasActiveSubscriptions;
            var hasProVersion = PurchasedProducts.HasPro;

            SetVisibilityOnUi(BuyMuffinContainer, Visibility.ToVisibility(hasProVersion || hasActiveSubscriptions));
            SetVisibilityOnUi(SubscribeBasicYearlyContainer, Visibility.ToVisibility(hasActiveSubscriptions == false));
            SetVisibilityOnUi(BuyProVersionContainer, Visibility.ToVisibility(hasProVersion == false &&
            hasActiveSubscriptions == false));

            // Sets the description without a price. Every change notification calls this again,
            // which puts back the text without a price until ProcessProducts writes the priced
            // text.
            var subscribeDescription = Resources.GetString(Resource.String.SubscribeBasicYearly);
            SetTextViewTextOnUi(SubscribeBasicYearlyDescription, subscribeDescription);
        }

        /// <summary>
        /// Explicit implementations let the same handler serve both subscriber interfaces even
        /// though they declare the same OnChanged signature.
        /// </summary>
        void IHasProChangedSubscriber.OnChanged()
        {
            SetupBuyOptions();
        }
        void IHasActiveSubscriptionsChangedSubscriber.OnChanged()
        {
            SetupBuyOptions();
        }

        private async Task BuyProVersionContainer_Click()
        {
            await UsageLogger.AddActivityUserAction(nameof(BuyProVersionContainer_Click));
            await MakePurchase(ProductsRepository.GetProduct(ProductIds.ProVersion));
        }
        private async Task BuyMuffinContainer_Click()
        {
            await UsageLogger.AddActivityUserAction(nameof(BuyMuffinContainer_Click));
            await MakePurchase(ProductsRepository.GetProduct(ProductIds.Muffin));
        }

        private async Task SubscribeBasicYearlyContainer_Click()
        {
            await UsageLogger.AddActivityUserAction(nameof(SubscribeBasicYearlyContainer_Click));
            await MakePurchase(ProductsRepository.GetProduct(ProductIds.BasicSubscription));
        }

        private async Task ConsumeProVersionContainer_Click()
        {
            // Lists owned in-app purchases and runs each through the consumable path, so any owned
            // in-app purchase, not only Pro, is consumed. Then the flags are refreshed while the
            // connection is still open.
            await PurchasesService.BillingConnect();

            try
            {
                var purchases = (await PurchasesService.Billing.GetPurchasesAsync(ItemType.InAppPurchase)).ToList();

                foreach (var purchase in purchases)
                {
                    var result = await ProcessPurchase(ItemType.InAppPurchaseConsumable, purchase);
                }

                await GetPurchasedProducts();
            }
            finally
            {
                // Disconnects even when listing or consuming throws, so the connection opened
                // above is always closed.
                await PurchasesService.BillingDisconnect();
            }
        }

        public async Task<bool> MakePurchase(ProductModel product)
        {
            // The semaphore is taken before connecting, and the finally block releases it. The
            // early return for a failed connection also passes through that block, so it
            // disconnects and releases too.
            await Semaphore.WaitAsync();
            var success = await PurchasesService.BillingConnect();
            string errorMessage = null;

            try
            {
                // Logged before the connection check, so failed connections still leave an
                // Initiating record followed by BillingNotConnected.
                await UsageLogger.AddProductAction("Initiating", product.ProductId);

                if (success == false)
                {
                    Toast.MakeText(Activity, Resources.GetString(Resource.String.ErrorCommunicatingWithAndroidBillingService), ToastLength.Long)?.Show();
                    await UsageLogger.AddProductAction("BillingNotConnected", product.ProductId);
                    return false;
                }

                var purchase = await PurchasesService.Billing.PurchaseAsync(product.ProductId, product.ItemType);
                Logger.LogInfo($"Processing purchase {purchase}");
                // A null purchase has a null State and falls to the default branch as an
                // unsupported state.
                switch (purchase?.State)
                {
                    case PurchaseState.Purchased:
                        {
                            var purchaseSucceeded = await ProcessPurchase(product.ItemType, purchase);
                            // Only this branch can return true. Pending and unsupported states
                            // break out of the switch and return false at the end.
                            return purchaseSucceeded;
                        }
                    case PurchaseState.Deferred:
                    case PurchaseState.PaymentPending:
                        {
                            Toast.MakeText(Activity, $"{Resources.GetString(Resource.String.PurchasePending)}. {Resources.GetString(Resource.String.PleaseTryAgainLater)}", ToastLength.Long)?.Show();
                            // A deferred or pending payment is picked up later by the timer once
                            // the store reports it as purchased.
                            StartPendingPurchasesTimer();
                            break;
                        }
                    default:
                        {
                            Toast.MakeText(Activity, Resources.GetString(Resource.String.UnrecoverablePurchaseError), ToastLength.Long)?.Show();
                            Logger.LogError($"Failed purchase: {purchase}. Unsupported state: {purchase?.State}");
                            await UsageLogger.AddProductAction("Error", product.ProductId, $"Unsupported state: {purchase?.State}");
                            break;
                        }
                }
            }
            catch (TaskCanceledException taskCanceledException)
            {
                // Cancellation is logged but sets no errorMessage, so no error toast follows.
                Logger.LogInfo($"MakePurchase was cancelled. Message: {taskCanceledException.Message}");
                await UsageLogger.AddProductAction("Error", product.ProductId, taskCanceledException.Message);
            }
            catch (InAppBillingPurchaseException inAppBillingPurchaseException)
            {
                // Known plugin errors get a readable message; any other error uses the exception's
                // own message.
                errorMessage = inAppBillingPurchaseException.PurchaseError switch
                {
                    PurchaseError.AppStoreUnavailable =>
                        $"Currently the app store seems to be unavailable. Try again later.",
                    PurchaseError.BillingUnavailable =>
                        $"Billing seems to be unavailable, please try again later.",
                    PurchaseError.PaymentInvalid =>
                        $"Payment seems to be invalid, please try again.",
                    PurchaseError.PaymentNotAllowed =>
                        $"Payment does not seem to be enabled/allowed, please try again.",
                    PurchaseError.UserCancelled =>
                        $"Purchase was cancelled",
                    _ => inAppBillingPurchaseException.Message
                };

                Logger.LogInfo(errorMessage);
                Logger.LogWarning($"Error purchasing product: {product.ProductId}. Error: {inAppBillingPurchaseException.Message}", inAppBillingPurchaseException, true);
                await UsageLogger.AddProductAction("Cancelled", product.ProductId, errorMessage);
            }
            catch (Exception ex)
            {
                Logger.LogError(ex.Message, ex, true);
                await UsageLogger.AddProductAction("Error", product.ProductId, ex.Message);
                errorMessage = ex.Message;
            }
            finally
            {
                await PurchasesService.BillingDisconnect();
                Semaphore.Release();

                // The toast is shown after the semaphore is released, so a waiting purchase is not
                // held up by the UI update.
                if (errorMessage != null)
                {
                    ShowToastOnUi(Resource.String.StringFoundError, $": {errorMessage}");
                }
            }

            return false;
        }


        public async Task<InAppBillingProduct> GetProductinfo(string productId)
        {
            var productModel = ProductsRepository.GetProduct(productId);
            // Assumes billing is already connected. It returns the first product returned, or null
            // when the result is null or empty.
            var products = await PurchasesService.Billing.GetProductInfoAsync(productModel.ItemType, productModel.ProductId);

            return products?.FirstOrDefault();
        }

        /// <summary>
        /// Counts only purchases that are both Purchased and acknowledged, so a paid but
        /// unacknowledged subscription or Pro purchase does not yet set the flags. Callers must
        /// hold an open billing connection.
        /// </summary>
        private async Task GetPurchasedProducts()
        {
            var purchases = await PurchasesService.Billing.GetPurchasesAsync(ItemType.Subscription);
            var subscriptions = purchases.Where(s => s.State == PurchaseState.Purchased && s.IsAcknowledged == true).ToList();
            PurchasedProducts.HasActiveSubscriptions = subscriptions.Any();

            var products = await PurchasesService.Billing.GetPurchasesAsync(ItemType.InAppPurchase);
            var purchasedPro = products.Where(s => s.ProductId == ProductIds.ProVersion && s.State == PurchaseState.Purchased && s.IsAcknowledged == true).ToList();
            PurchasedProducts.HasActiveProVersion = purchasedPro.Any();
        }

        private async Task<bool> ProcessPendingPurchases()
        {
            try
            {
                var result = await ProcessPendingPurchases(ItemType.Subscription);
                // The await is the left operand of &&, so each item type is processed even after
                // an earlier type failed. For example, subscriptions false, then consumables true
                // and in-app true, gives false overall.
                result = (await ProcessPendingPurchases(ItemType.InAppPurchaseConsumable)) && result;
                result = (await ProcessPendingPurchases(ItemType.InAppPurchase)) && result;
                await GetPurchasedProducts();
                return result;
            }
            catch (InAppBillingPurchaseException inAppBillingPurchaseException)
            {
                Logger.LogInfo(inAppBillingPurchaseException.Message);
            }
            catch (Exception ex)
            {
                Logger.LogError(ex.Message, ex, true);
            }
            finally
            {
                // Disconnects after the whole pass, including when a step throws. Exceptions are
                // logged and give false, so the timer retries on its next tick.
                await PurchasesService.BillingDisconnect();
            }

            return false;
        }

        private async Task<bool> ProcessPendingPurchases(ItemType itemType)
        {
            // Keeps only purchases whose repository product has the requested type, so each owned
            // product is handled by the path for its own type: consumed or acknowledged.
            var purchases = (await PurchasesService.Billing.GetPurchasesAsync(itemType)).Where(purchase => ProductsRepository.GetProduct(purchase.ProductId).ItemType == itemType)
                .ToList();

            Logger.LogInfo($"Current purchases of {itemType}: {purchases.Count}");

            // Counts down one per successfully processed purchase. Three purchases with two
            // successes leave 1 and return false, and an empty list returns true.
            var unprocessedCount = purchases.Count;
            foreach (var purchase in purchases)
            {
                Logger.LogInfo($"TransactionIdentifier: {purchase.TransactionIdentifier}; State {purchase.State}; Consumption state {purchase.ConsumptionState}; is acknowledged {purchase.IsAcknowledged}, {purchase}");

                var purchaseSucceeded = await ProcessPurchase(itemType, purchase);

                if (purchaseSucceeded == false) continue;

                unprocessedCount--;
            }


            // The history is read only for logging and does not affect the result.
            var purchaseHistory = (await PurchasesService.Billing.GetPurchasesHistoryAsync(itemType)).ToList();
            Logger.LogInfo($"History purchases of {itemType}: {purchaseHistory.Count}");

            foreach (var purchase in purchaseHistory)
            {
                Logger.LogInfo($"TransactionIdentifier: {purchase.TransactionIdentifier}; State {purchase.State}; Consumption state {purchase.ConsumptionState}, is acknowledged {purchase.IsAcknowledged}, {purchase}");
            }

            return unprocessedCount == 0;
        }

        /// <summary>
        /// https://developer.android.com/google/play/billing/integrate
        /// </summary>
        private async Task<bool> ProcessPurchase(ItemType itemType, InAppBillingPurchase purchase)
        {
            try
            {
                Logger.LogInfo($"Processing purchase {itemType}: {purchase}");

                // A pending or otherwise non-purchased item is left as it is and counts as
                // unprocessed, so the caller tries again later.
                if (purchase.State != PurchaseState.Purchased)
                {
                    return false;
                }

                switch (itemType)
                {
                    case ItemType.InAppPurchaseConsumable:
                        {
                            var purchaseConsumed = await ConsumePurchase(purchase);
                            return purchaseConsumed;
                        }
                    case ItemType.Subscription:
                    case ItemType.InAppPurchase:
                        {
                            // Acknowledgement decides success; only then are the flags refreshed,
                            // which notifies subscribers and rebuilds the buy options.
                            var purchaseFinalized = await FinalizePurchase(purchase);
                            if (purchaseFinalized)
                            {
                                await GetPurchasedProducts();
                            }
                            return purchaseFinalized;
                        }
                    default:
                        return false;
                }
            }
            catch (Exception ex)
            {
                Logger.LogError($"Unable to process purchase {purchase.TransactionIdentifier}. Error {ex.Message}; Purchase: {purchase}", ex, true);
            }

            return false;
        }

        private async Task<bool> ConsumePurchase(InAppBillingPurchase purchase)
        {
            try
            {
                Logger.LogInfo($"Consuming purchase {purchase}");

                // Consumption is keyed by product id and transaction identifier. A thrown
                // exception is logged and gives false rather than reaching the caller.
                var consumed = await PurchasesService.Billing.ConsumePurchaseAsync(purchase.ProductId, purchase.TransactionIdentifier);

                var message = $"Purchase: {purchase.TransactionIdentifier} is {(consumed ? "" : "not")} consumed";

                Logger.LogInfo(message);
                if (consumed)
                {
                    await UsageLogger.AddProductAction("Purchased", purchase.ProductId, purchase.Quantity.ToString());
                }
                // The toast is shown whether consumption succeeded or failed, with the message
                // chosen by the result.
                ShowToastOnUi(consumed ? Resource.String.ThankYouForBuyingMe : Resource.String.FailedToBuyProduct);

                return consumed;
            }
            catch (Exception ex)
            {
                Logger.LogError($"Unable to consume purchase {purchase.TransactionIdentifier}. Error {ex.Message}; Purchase: {purchase}", ex, true);
            }

            return false;
        }

        private async Task<bool> FinalizePurchase(InAppBillingPurchase purchase)
        {
            // An already acknowledged purchase counts as finalized without another store call,
            // usage record or toast. This is what lets repeated reconciliation passes count old
            // purchases as processed.
            if (purchase.IsAcknowledged == true)
            {
                return true;
            }

            try
            {
                Logger.LogInfo($"Finalizing purchase {purchase}");
                var finalizeResult = await PurchasesService.Billing.FinalizePurchaseAsync(purchase.TransactionIdentifier);
                // Item2 of the first result entry carries the success flag for this transaction.
                var finalized = finalizeResult.FirstOrDefault().Item2;

                Logger.LogInfo($"Purchase: {purchase.TransactionIdentifier} is {(finalized ? "" : "not")} finalized");
                if (finalized)
                {
                    await UsageLogger.AddProductAction("Purchased", purchase.ProductId, purchase.Quantity.ToString());
                }

                ShowToastOnUi(finalized ? Resource.String.ThankYouForBuyingMe : Resource.String.FailedToBuyProduct);

                return finalized;
            }
            catch (Exception ex)
            {
                Logger.LogError($"Unable to finalized purchase {purchase.TransactionIdentifier}. Error {ex.Message}; Purchase: {purchase}", ex, true);
            }

            return false;
        }

        private async Task<bool> ProcessProducts()
        {
            // The price can be null when product info is missing, in which case the formatted
            // description gets an empty value in place of the price.
            var subscriptionProduct = (await GetProductinfo(ProductIds.BasicSubscription));
            var subscriptionPrice = subscriptionProduct?.LocalizedPrice;
            var subscriptionDescription = string.Format(Resources.GetString(Resource.String.SubscribeBasicYearlyWithPrice), subscriptionPrice);
            SetTextViewTextOnUi(SubscribeBasicYearlyDescription, subscriptionDescription);

            // Returns true whenever it finishes, so a successful price load happens only once for
            // the life of the instance.
            return true;
        }

        private void StartPendingPurchasesTimer()
        {
            // The counter is reset even when a timer is already running, so a new pending purchase
            // gives the running timer its full 200 ticks again.
            _currentBillingTimerCount = 0;

            if (_billingTimer?.Enabled == true) return;

            // Elapsed is raised on a thread-pool thread, which is why UI changes made during a
            // tick go through the RunOnUiThread helpers.
            _billingTimer = new Timer(500) { AutoReset = true };
            _billingTimer.Elapsed += async (_, _) => await PurchaseTimer_Elapsed();
            _billingTimer.Start();
        }

        private async Task PurchaseTimer_Elapsed()
        {
            // Stopped for the whole tick so a slow billing round trip cannot overlap the next
            // tick; the finally block either restarts or disposes the timer.
            _billingTimer.Stop();
            try
            {
                var connected = await PurchasesService.BillingConnect();

                // A failed connection skips both steps, but the finally block still counts the
                // tick.
                if (connected == false) return;

                if (_productsProcessed == false)
                {
                    _productsProcessed = await ProcessProducts();
                }

                if (_purchasesProcessed == false)
                {
                    _purchasesProcessed = await ProcessPendingPurchases();
                }
            }
            finally
            {
                _currentBillingTimerCount++;
                var allProcessed = _purchasesProcessed && _productsProcessed;
                // Ends after both steps succeed or after the 200th tick, whichever comes first.
                // Otherwise it waits another 500 ms.
                if (allProcessed || _currentBillingTimerCount >= MaxBillingTimerCount)
                {
                    _billingTimer.Dispose();
                }
                else
                {
                    _billingTimer.Start();
                }
            }
        }

        private void SetVisibilityOnUi(View view, ViewStates visibility)
        {
            // Activity is null once the fragment is detached; the update is then dropped instead
            // of throwing.
            Activity?.RunOnUiThread(() => { view.Visibility = visibility; });
        }

        private void SetTextViewTextOnUi(TextView textView, string text)
        {
            Activity?.RunOnUiThread(() => { textView.Text = text; });
        }
    }
}
