// Stand-in host: finds the app's component classes (activities, receivers, services) by the class
// name a ComponentName carries, as Android finds them through the manifest.
using System;
using System.Linq;
using System.Reflection;

namespace Android.StandIn
{
    public static partial class Host
    {
        public static Type? FindComponentType(string className) =>
            AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => !a.IsDynamic)
                .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.OfType<Type>(); } })
                .FirstOrDefault(t => !t.IsAbstract && (t.FullName == className || ComponentNameOf(t) == className));

        /// <summary>The Name given in the type's [Activity]/[Service]/[BroadcastReceiver] attribute, if any.</summary>
        public static string? ComponentNameOf(Type type) =>
            type.GetCustomAttributes(false).Select(a => a.GetType().GetProperty("Name")?.GetValue(a) as string).FirstOrDefault(n => n != null);
    }
}
