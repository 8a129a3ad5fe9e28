using System;
using System.Linq;
using Android.StandIn;
using CalendarWidget.CalendarWidgetApp.Purchases;
using Plugin.InAppBilling;
using Xunit;

namespace CalendarWidget.Tests
{
    /// <summary>Drives the app on the stand-in device through the same commands a user types.</summary>
    internal static class PhoneHelper
    {
        internal static readonly Device.Phone Phone = new();

        /// <summary>Runs the commands in order; returns what the last one printed.</summary>
        internal static string Run(params string[] commands)
        {
            var output = "";
            foreach (var command in commands) output = Phone.Run(command);
            return output;
        }

        /// <summary>Back to the home screen: every activity finished, no dialog, no toast left.</summary>
        internal static void Home()
        {
            while (Host.TopActivity != null) Host.Back();
            lock (Host.Dialogs) Host.Dialogs.Clear();
            lock (Host.Toasts) Host.Toasts.Clear();
        }

        /// <summary>Adds a widget from the main screen (tap on the container id) and returns its new id.</summary>
        internal static int AddWidget(string addContainerId)
        {
            Home();
            var before = Host.Widgets.Select(w => w.Id).ToList();
            Run("start", "tap " + addContainerId);
            if (Host.PendingPermissions.Count > 0) Run("permission READ_CALENDAR allow");
            Home();
            return Host.Widgets.Select(w => w.Id).Except(before).Single();
        }

        /// <summary>Adds a device calendar; returns its id.</summary>
        internal static long AddCalendar(string name) => long.Parse(Run($"calendar add \"{name}\"").Split(' ')[1]);

        /// <summary>The drawn widget as the device prints it.</summary>
        internal static string Widget(int id) => Run($"widget {id}");

        internal static InAppBillingPurchase Purchase(ItemType type, string productId, PurchaseState state = PurchaseState.Purchased, bool acknowledged = true)
        {
            var purchase = new InAppBillingPurchase { ProductId = productId, TransactionIdentifier = "test-" + productId, State = state, IsAcknowledged = acknowledged };
            lock (InAppBillingImplementation.TestPurchases) InAppBillingImplementation.TestPurchases.Add((type, purchase));
            return purchase;
        }

        /// <summary>The store holds the purchase (the app learns of it when its purchases section is shown) while the action runs.</summary>
        internal static void WithPurchase(ItemType type, string productId, Action action)
        {
            Purchase(type, productId);
            try
            {
                Refresh();
                action();
            }
            finally
            {
                Restore();
            }
        }

        /// <summary>Opens the main screen; its purchases section reads the store's purchases on its first timer tick.</summary>
        internal static string Refresh()
        {
            Home();
            Run("start");
            Host.RunUntilIdle(TimeSpan.FromSeconds(1));
            return Run("screen");
        }

        internal static void Restore()
        {
            lock (InAppBillingImplementation.TestPurchases) InAppBillingImplementation.TestPurchases.RemoveAll(p => p.Purchase.TransactionIdentifier.StartsWith("test-"));
            Refresh();
            Home();
            Assert.False(PurchasedProducts.ProFeaturesEnabled);
        }
    }
}
