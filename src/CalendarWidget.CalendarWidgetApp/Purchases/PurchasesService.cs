/*
 * Shares one in-app billing connection among several callers by counting references, so that no
 * caller closes it while another still uses it. BillingConnect and BillingDisconnect run one at a
 * time through a single semaphore. Each successful connect adds one to a shared count. Each
 * disconnect subtracts one and closes the connection only when the count reaches zero. Every true
 * result from BillingConnect should be matched by exactly one BillingDisconnect, and a false
 * result should not be followed by a disconnect.
 */
using System.Threading;
using System.Threading.Tasks;
using CalendarWidget.ApplicationManager;
using CalendarWidget.Logging.Abstractions;
using Microsoft.Extensions.DependencyInjection;
using Plugin.InAppBilling;

namespace CalendarWidget.CalendarWidgetApp.Purchases
{
    class PurchasesService
    {
        /// <summary>
        /// Number of successful connects not yet matched by a disconnect; read and written only
        /// while Semaphore is held.
        /// </summary>
        private static int _billingConnectionCount;
        private static readonly SemaphoreSlim Semaphore = new SemaphoreSlim(1, 1);
        public static IInAppBilling Billing;

        private static ILogger<MainActivity> Logger => ApplicationConstants.ServiceProvider.GetRequiredService<ILogger<MainActivity>>();

        /// <summary>
        /// Tests availability by connecting and at once giving back its own reference: with one
        /// holder already connected, the count goes 1 → 2 → 1 and that connection stays open.
        /// </summary>
        public static async Task<bool> IsBillingEnabled()
        {
            bool connected = await BillingConnect();

            if (connected)
            {
                await BillingDisconnect();
            }

            return connected;
        }

        public static async Task<bool> BillingConnect()
        {
            if (!CrossInAppBilling.IsSupported)
            {
                return false;
            }

            await Semaphore.WaitAsync();

            try
            {
                if (Billing == null)
                {
                    Billing = CrossInAppBilling.Current;
                }

                if (!Billing.IsConnected)
                {
                    try
                    {
                        await Billing.ConnectAsync(true);
                    }
                    catch (TaskCanceledException e)
                    {
                        // A cancelled connect is only logged, and the IsConnected check below then
                        // returns false.
                        Logger.LogInfo($@"{nameof(BillingConnect)} was cancelled. {nameof(e.Message)}: {e.Message}");
                    }
                }

                if (Billing.IsConnected)
                {
                    _billingConnectionCount++;
                    return true;
                }
            }
            finally
            {
                Semaphore.Release();
            }

            return false;
        }

        public static async Task BillingDisconnect()
        {
            await Semaphore.WaitAsync();
            try
            {
                _billingConnectionCount--;
                if (_billingConnectionCount == 0)
                {
                    await Billing.DisconnectAsync();
                }
            }
            finally
            {
                Semaphore.Release();
            }
        }
    }
}
