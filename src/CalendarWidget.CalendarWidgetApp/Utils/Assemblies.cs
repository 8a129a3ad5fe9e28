/*
 * Finds every type in an assembly whose chain of base classes contains a type built from a given
 * generic type definition. For example, with the definition Bar<> it finds Foo : Bar<int>. Only
 * base classes are walked, so interfaces and the type itself never count as matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace CalendarWidget.CalendarWidgetApp.Utils;

internal static class Assemblies
{
    public static IReadOnlyCollection<Type> GetAllDescendantsOfGeneric(this Assembly assembly, Type genericType)
    {
        var allTypes = new List<Type>();
        // Null arguments give an empty list. A closed type such as List<int> is rejected with
        // ArgumentException.
        if (assembly == null || genericType == null)
        {
            return allTypes;
        }

        if (!genericType.IsGenericTypeDefinition)
        {
            throw new ArgumentException("Specified type is not a valid generic type definition.", nameof(genericType));
        }

        allTypes = assembly
            .GetTypes()
            .Where(t => BaseTypes(t).Where(d => d != null).Any(d => d!.IsGenericType && d.GetGenericTypeDefinition() == genericType))
            .ToList()!;

        return allTypes;

        // Yields each base of t going upward and stops before object. Example: Foo : Bar<int> :
        // Base yields Bar<int>, then Base. An interface's null BaseType is yielded once, which is
        // why nulls are filtered above.
        static IEnumerable<Type?> BaseTypes(Type? t)
        {
            var current = t;
            while (current != null && current.BaseType != typeof(object))
            {
                yield return current.BaseType;
                current = current.BaseType;
            }
        }
    }
}
