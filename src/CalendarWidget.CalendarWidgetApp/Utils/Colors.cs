/*
 * Extension helpers that build Android colors from packed ARGB ints and adjust their alpha or
 * saturation.
 */
using System;
using Android.Graphics;

namespace CalendarWidget.CalendarWidgetApp.Utils;

public static class Colors
{
    public static Color ToColor(this int argb)
    {
        return new Color(argb);
    }

    public static Color MultiplyAlpha(this Color color, float multiplicator)
    {
        // Scales alpha and rounds it. Example: alpha 200 with multiplier 0.5 gives 100. Results
        // above 255 make Convert.ToByte throw.
        color.A = Convert.ToByte(Math.Round(color.A * multiplicator, 0));

        return color;
    }

    public static Color SetTransparency(this Color color, float transparencyPercent)
    {
        // Percent 0 gives alpha 255. Percent 50 gives 127.5, which Convert.ToByte rounds to 128.
        // Values outside 0..100 throw.
        color.A = Convert.ToByte(255 - (transparencyPercent * 2.55));

        return color;
    }

    public static Color MultiplySaturation(this Color color, float multiplicator)
    {
        float[] hsv = new float[3];
        Color.ColorToHSV(color, hsv);
        // Scales only the saturation, index 1 of the HSV array; alpha is carried over separately.
        hsv[1] *= multiplicator;
        return Color.HSVToColor(Color.GetAlphaComponent(color.ToArgb()), hsv);
    }
}
