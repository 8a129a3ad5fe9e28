/*
 * Returns the first attribute of type T placed directly on an enum value's declared member, or
 * null when there is none; inherited attributes are not searched.
 */
using System;

namespace CalendarWidget.CalendarWidgetApp.Utils;

public static class Attributes
{
    public static T GetAttribute<T>(this Enum enumVal) where T : Attribute
    {
        var type = enumVal.GetType();
        var memInfo = type.GetMember(enumVal.ToString());
        // A value with no member of that name, such as a combined flag, gives an empty array, so
        // this index throws.
        object[] attributes = memInfo[0].GetCustomAttributes(typeof(T), false);

        return attributes.Length > 0 ? (T)attributes[0] : null!;
    }
}
