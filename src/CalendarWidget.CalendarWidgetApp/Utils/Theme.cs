/*
 * Resolves a theme attribute id through the context's theme, following references, and returns the
 * resolved data, such as a packed color; it returns 0 when the context has no theme.
 */
using Android.Content;
using Android.Content.Res;
using Android.Util;

namespace CalendarWidget.CalendarWidgetApp.Utils;

public class Theme
{
    public int GetThemeColor(Context context, int resourceId)
    {
        var outValue = new TypedValue();
        Resources.Theme? theme = context.Theme;

        if (theme == null)
        {
            return 0;
        }

        theme.ResolveAttribute(resourceId, outValue, true);
        return outValue.Data;
    }
}
