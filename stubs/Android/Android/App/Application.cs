// Stand-in for Android.App.Application and Android.App.Service (Mono.Android).
namespace Android.App
{
    public partial class Application : Content.ContextWrapper
    {
        private static Application? _context;

        /// <summary>The application context of the running app.</summary>
        public static Content.Context Context => _context ??= new Application();

        /// <summary>The main thread's context; the host pumps it (StandIn.Host.RunUntilIdle).</summary>
        public static System.Threading.SynchronizationContext SynchronizationContext => StandIn.Host.MainContext;
    }

    public abstract partial class Service : Content.ContextWrapper
    {
        public virtual void OnCreate() { }
    }
}
