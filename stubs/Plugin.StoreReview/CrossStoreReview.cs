// Stand-in for Plugin.StoreReview's CrossStoreReview and IStoreReview: a review request is recorded, not shown.
using System.Threading.Tasks;

namespace Plugin.StoreReview
{
    public static class CrossStoreReview
    {
        private static IStoreReview _current;

        public static bool IsSupported => true;

        public static IStoreReview Current => _current ??= new StoreReviewImplementation();
    }

    public interface IStoreReview
    {
        Task RequestReview(bool testMode);
    }

    public class StoreReviewImplementation : IStoreReview
    {
        /// <summary>Stand-in control: how many review requests the app made (tests read it).</summary>
        public static int RequestCount { get; private set; }

        public Task RequestReview(bool testMode)
        {
            RequestCount++;
            return Task.CompletedTask;
        }
    }
}
