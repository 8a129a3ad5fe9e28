/*
 * Builds a ComponentName for the Java class that Android sees for a .NET type, within the
 * context's package.
 */
using System;
using Android.Content;
using Java.Lang;

namespace CalendarWidget.CalendarWidgetApp.Utils;

public static class Components
{
    public static ComponentName GetComponentName(this Context context, Type type)
    {
        Class? providerClass = Class.FromType(type);
        var name = providerClass?.Name;
        return new ComponentName(context, name!);
    }
}
