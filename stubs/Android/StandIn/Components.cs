// Stand-in host: finds the app's component classes (activities, receivers, services) by the class
// name a ComponentName carries, as Android finds them through the manifest.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Android.StandIn
{
    public static partial class Host
    {
        public static Type? FindComponentType(string className) =>
            AppTypes().FirstOrDefault(t => t.FullName == className || ComponentNameOf(t) == className);

        /// <summary>The Name given in the type's [Activity]/[Service]/[BroadcastReceiver] attribute, if any.</summary>
        public static string? ComponentNameOf(Type type) =>
            type.GetCustomAttributes(false).Select(a => a switch
            {
                App.ActivityAttribute x => x.Name,
                App.ServiceAttribute x => x.Name,
                Content.BroadcastReceiverAttribute x => x.Name,
                _ => null,
            }).FirstOrDefault(n => n != null);

        /// <summary>
        /// The concrete classes of the app assemblies (where Android reads the manifest); the
        /// assemblies beside the program are loaded first, so components are known before the app runs.
        /// </summary>
        internal static IEnumerable<Type> AppTypes()
        {
            _ = LoadedAll.Value;
            return LoadedTypes(a => a.GetReferencedAssemblies().Any(r => r.Name == "Mono.Android")).Where(t => !t.IsAbstract && t.IsClass);
        }

        private static readonly Lazy<bool> LoadedAll = new(() =>
        {
            foreach (var file in System.IO.Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
            {
                try { Assembly.Load(AssemblyName.GetAssemblyName(file)); }
                catch (Exception) { }
            }
            return true;
        });

        /// <summary>The types of the loaded assemblies (those of them that load), of the assemblies the filter takes.</summary>
        internal static IEnumerable<Type> LoadedTypes(Func<Assembly, bool>? where = null) =>
            AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic && (where == null || where(a)))
                .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.OfType<Type>(); } });
    }
}
