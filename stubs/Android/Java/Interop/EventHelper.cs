// Stand-in for Java.Interop.EventHelper (Mono.Android): the one listener implementor behind a binding's events.
using System;

namespace Java.Interop
{
    public static partial class EventHelper
    {
        /// <summary>Creates the implementor and sets it as the Java listener on first use, then adds the handler to it.</summary>
        public static void AddEventHandler<TInterface, TImplementor>(ref WeakReference? implementor, Func<TImplementor> creator, Action<TInterface> setListener, Action<TImplementor> add)
            where TImplementor : Java.Lang.Object, TInterface
        {
            if (implementor?.Target is not TImplementor impl)
            {
                impl = creator();
                implementor = new WeakReference(impl, true);
                setListener(impl);
            }
            add(impl);
        }

        /// <summary>Removes the handler; once the implementor has none left, the Java listener is cleared.</summary>
        public static void RemoveEventHandler<TInterface, TImplementor>(ref WeakReference? implementor, Func<TImplementor, bool> empty, Action<TInterface?> unsetListener, Action<TImplementor> remove)
            where TImplementor : Java.Lang.Object, TInterface
        {
            if (implementor?.Target is not TImplementor impl)
                return;
            remove(impl);
            if (!empty(impl))
                return;
            unsetListener(impl);
            implementor = null;
            impl.Dispose();
        }
    }
}
