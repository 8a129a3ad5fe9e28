/*
 * Holds the app's purchase state as stored flags and tells subscribers when a flag changes. Each
 * property reads its flag through ApplicationDataManager under a key built by GetKey. Each setter
 * writes its flag, notifies its subscriber list, then recomputes the derived flag above it. State
 * flows from HasActiveProVersion into HasPro (ApplicationConstants.IsPro or an active pro
 * version), and from HasPro or HasActiveSubscriptions into ProFeaturesEnabled.
 */
using CalendarWidget.ApplicationManager;
using System.Collections.Generic;

namespace CalendarWidget.CalendarWidgetApp.Purchases
{
    public static class PurchasedProducts
    {
        public static List<IHasProChangedSubscriber> HasProChangedSubscribers = new List<IHasProChangedSubscriber>();
        public static List<IPurchaseProFeaturesEnabledChangedSubscriber>
            ProFeatureEnabledChangedSubscribers =
                new List<IPurchaseProFeaturesEnabledChangedSubscriber>();

        public static List<IHasActiveSubscriptionsChangedSubscriber> HasActiveSubscriptionsChangedSubscribers =
            new List<IHasActiveSubscriptionsChangedSubscriber>();

        public static bool HasPro
        {
            get { return ApplicationDataManager.GetBoolValue(GetKey(nameof(HasPro)), ApplicationConstants.IsPro); }
            private set
            {
                // Returning early on an unchanged value stops repeat notifications when
                // HasActiveProVersion is set again to the same state.
                if (HasPro == value)
                {
                    return;
                }

                // The flag is written before ProFeaturesEnabled is recomputed, because
                // CalculateProFeaturesEnabled reads HasPro back from storage. For example, with
                // IsPro false and a pro version now active, HasPro stores true and
                // ProFeaturesEnabled then becomes true.
                ApplicationDataManager.SetValue(GetKey(nameof(HasPro)), value);
                foreach (var s in PurchasedProducts.HasProChangedSubscribers)
                {
                    // Null entries in the subscriber list are skipped.
                    s?.OnChanged();
                }
                
                PurchasedProducts.ProFeaturesEnabled = PurchasedProducts.CalculateProFeaturesEnabled();
            }
        }

        private static bool CalculateHasPro()
        {
            return ApplicationConstants.IsPro || PurchasedProducts.HasActiveProVersion;
        }

        public static bool ProFeaturesEnabled
        {
            get
            {
                // Falls back to ApplicationConstants.IsPro when nothing is stored yet.
                return ApplicationDataManager.GetBoolValue(GetKey(nameof(ProFeaturesEnabled)),
                    ApplicationConstants.IsPro);
            }
            set
            {
                if (ProFeaturesEnabled == value)
                {
                    return;
                }

                ApplicationDataManager.SetValue(GetKey(nameof(ProFeaturesEnabled)), value);
                foreach (var s in ProFeatureEnabledChangedSubscribers)
                {
                    s?.OnChanged();
                }
            }
        }

        private static bool CalculateProFeaturesEnabled()
        {
            return PurchasedProducts.HasPro || HasActiveSubscriptions;
        }

        public static bool HasActiveProVersion
        {
            get
            {
                return ApplicationDataManager.GetBoolValue(GetKey(nameof(HasActiveProVersion)),
                    false);
            }
            // This setter has no equality check, so every assignment rewrites the flag and
            // recomputes HasPro.
            set
            {
                ApplicationDataManager.SetValue(GetKey(nameof(HasActiveProVersion)), value);
                PurchasedProducts.HasPro = PurchasedProducts.CalculateHasPro();
            }
        }

        public static bool HasActiveSubscriptions
        {
            get { return ApplicationDataManager.GetBoolValue(GetKey(nameof(HasActiveSubscriptions)), false); }
            set
            {
                if (HasActiveSubscriptions == value)
                {
                    return;
                }

                ApplicationDataManager.SetValue(GetKey(nameof(HasActiveSubscriptions)), value);
                foreach (var s in PurchasedProducts.HasActiveSubscriptionsChangedSubscribers)
                {
                    s?.OnChanged();
                }

                PurchasedProducts.ProFeaturesEnabled = PurchasedProducts.CalculateProFeaturesEnabled();
            }
        }

        /// <summary>
        /// Prefixes the name with the full type name, so HasPro becomes
        /// CalendarWidget.CalendarWidgetApp.Purchases.PurchasedProducts.HasPro.
        /// </summary>
        private static string GetKey(string key)
        {
            return typeof(PurchasedProducts).FullName + "." + key;
        }
    }
}
