/*
 * Reads one custom attribute from a type through reflection, given either a Type object or a
 * generic type argument.
 */
using System.Reflection;

namespace CalendarWidget.Utils;

public static class Attributes
{
    /// <summary>
    /// Returns null when the type does not carry the attribute.
    /// </summary>
    public static TAttribute GetAttribute<TAttribute>(System.Type type) where TAttribute : System.Attribute => 
        type.GetCustomAttribute<TAttribute>();
    
    /// <summary>
    /// Passes typeof(TObject) to the Type overload.
    /// </summary>
    public static TAttribute GetAttribute<TObject, TAttribute>() 
        where TAttribute : System.Attribute =>
        GetAttribute<TAttribute>(typeof(TObject));
}
