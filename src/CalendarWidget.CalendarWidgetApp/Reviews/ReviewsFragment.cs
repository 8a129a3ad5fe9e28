/*
 * Shows a rate-the-app card once the app has been installed for at least 20 days, and asks the
 * store for a review when the card is clicked. AddToActivity decides whether to add the fragment.
 * The click handler sets the ReviewsData flag that stops any later add.
 */
using System;
using AndroidX.AppCompat.App;
using Android.Views;
using CalendarWidget.CalendarWidgetApp.Activities;
using CalendarWidget.CalendarWidgetApp.Fragments;
using CalendarWidget.CalendarWidgetApp.Package;
using Plugin.StoreReview;

namespace CalendarWidget.CalendarWidgetApp.Reviews
{
    internal class ReviewsFragment : BaseFragment<ReviewsFragment>
    {
        private View RateTheAppContainer { get; set; }

        public static void AddToActivity(AppCompatActivity activity, int containerId)
        {
            // Skip when the flag is already set or the platform has no store review support.
            if (ReviewsData.WasShown || !CrossStoreReview.IsSupported)
            {
                return;
            }
            
            var packageInfo = activity.GetPackageInfo();

            var packageInstallTime = packageInfo?.FirstInstallTime;
            // Without package info or an install time the app's age can't be judged, so nothing is
            // shown.
            if (!packageInstallTime.HasValue)
            {
                return;
            }

            var timestamp = DateTimeOffset.FromUnixTimeMilliseconds(packageInstallTime.Value);
            // FirstInstallTime is milliseconds since the Unix epoch. An install 25 days ago passes
            // this check; an install 10 days ago is newer than the 20-day cutoff and returns.
            if (timestamp > DateTimeOffset.Now.AddDays(-20))
            {
                return;
            }

            CalendarWidget.CalendarWidgetApp.Fragments.FragmentManager.AddFragment(
                activity, containerId, new ReviewsFragment());
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, 
            Android.OS.Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.reviews_fragment, null);
        }

        public override void OnViewCreated(View view, Android.OS.Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            InitializeComponents(view);
            SetupComponents();
        }

        private void InitializeComponents(View view)
        {
            RateTheAppContainer = view.FindViewById(Resource.Id.rate_the_app_container);
        }

        private void SetupComponents()
        {
            RateTheAppContainer.Click += async (_, __) => await RateTheAppContainer_Click();
        }

        private async System.Threading.Tasks.Task RateTheAppContainer_Click()
        {
            await UsageLogger.AddActivityUserAction(nameof(RateTheAppContainer_Click));
            await CrossStoreReview.Current.RequestReview(false);
            // The flag is set only after RequestReview completes, so a request that throws leaves
            // the card eligible next time.
            ReviewsData.WasShown = true;
        }
    }
}
