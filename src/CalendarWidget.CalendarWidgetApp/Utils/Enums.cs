/*
 * Returns all values of enum T as a typed array, rejecting non-enum structs with
 * ArgumentException.
 */
using System;
using System.Linq;

namespace CalendarWidget.CalendarWidgetApp.Utils;

public static class Enums
{
    public static T[] GetEnumValues<T>() where T : struct
    {
        if (!typeof(T).IsEnum)
        {
            throw new ArgumentException("GetValues<T> can only be called for types derived from System.Enum", nameof(T));
        }

        return (T[])Enum.GetValues(typeof(T));
    }
}
