/*
 * Shows, hides and enables groups of views in an activity according to purchase state. For each
 * group, the container is shown when the feature is owned or billing is enabled. The controls
 * inside are enabled only when the feature is owned, and the description shows the matching
 * requirement message only when it is not. Pro features and subscriptions share this logic with
 * different checks and messages.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Views;
using Android.Widget;
using CalendarWidget.CalendarWidgetApp.Purchases;
using CalendarWidget.CalendarWidgetApp.Utils;

namespace CalendarWidget.CalendarWidgetApp.Widget
{
    internal class PaidVersionEnabler
    {
        public class RequirePaidVersionComponentModel
        {
            public RequirePaidVersionComponentModel(int containerViewId, int disableViewId, int descriptionTextViewId)
            {
                ContainerViewId = containerViewId;
                // The constructor sets exactly one id to disable; the settable property allows
                // several.
                DisableViewIds = new[] { disableViewId };
                DescriptionTextViewId = descriptionTextViewId;
            }

            public int ContainerViewId { get; set; }

            public int[] DisableViewIds { get; set; }

            public int DescriptionTextViewId { get; set; }
        }

        public static async Task<bool> ShouldShowProFeatures() 
        {
            // Enabled pro features short-circuit the check, so billing is queried only when they
            // are off.
            return PurchasedProducts.ProFeaturesEnabled || await PurchasesService.IsBillingEnabled();
        }

        public static async Task SetRequireProVersion(Activity activity, params RequirePaidVersionComponentModel[] components)
        {
            SetRequiredComponents(activity, components, 
                await ShouldShowProFeatures(), 
                PurchasedProducts.ProFeaturesEnabled,
                Resource.String.this_feature_is_only_available);
        }

        public static async Task<bool> ShouldShowSubscriptionFeatures() 
        {
            return PurchasedProducts.HasActiveSubscriptions || await PurchasesService.IsBillingEnabled();
        }

        public static async Task SetRequireSubscription(Activity activity, params RequirePaidVersionComponentModel[] components)
        {
            SetRequiredComponents(activity, components, 
                await ShouldShowSubscriptionFeatures(), 
                PurchasedProducts.HasActiveSubscriptions,
                Resource.String.this_feature_requires_an_active_subscription);
        }

        private static void SetRequiredComponents(Activity activity, 
            IEnumerable<RequirePaidVersionComponentModel> components, 
            bool isContainerVisible, bool isEnabled, int requirePaidVersionDescriptionStringId)
        {
            // View changes are posted to the UI thread, so the public methods can be called from
            // any thread, including after the billing await.
            activity.RunOnUiThread(() =>
            {
                foreach (var component in components)
                {
                    var container = activity.FindViewById(component.ContainerViewId);
                    var visibility = Utils.Visibility.ToVisibility(isContainerVisible);
                    // A container already Gone is never changed here, so a group hidden as Gone
                    // elsewhere stays hidden even when the feature should be shown.
                    if(container != null && container.Visibility != ViewStates.Gone)
                        container.Visibility = visibility;
                    foreach (var disableViewId in component.DisableViewIds)
                    {
                        var viewItem = activity.FindViewById(disableViewId);
                        if (viewItem != null) viewItem.Enabled = isEnabled;
                    }
                    if (activity.FindViewById<TextView>(component.DescriptionTextViewId) is { } descriptionTextView)
                    {
                        // The requirement text is shown exactly when the controls are disabled,
                        // and its text is set on every call, visible or not.
                        descriptionTextView.Visibility = Utils.Visibility.ToVisibility(!isEnabled);
                        descriptionTextView.Text = activity.Resources?.GetString(requirePaidVersionDescriptionStringId);
                    }
                }
            });
        }
    }
}
