// Stand-in for Android.Graphics.Color (Mono.Android): an ARGB value type with Android's HSV conversion.
using System;

namespace Android.Graphics
{
    public partial struct Color
    {
        private int _argb;

        public Color(int argb) => _argb = argb;

        public Color(int r, int g, int b) : this(r, g, b, 255) { }

        public Color(int r, int g, int b, int a) => _argb = (a & 0xFF) << 24 | (r & 0xFF) << 16 | (g & 0xFF) << 8 | (b & 0xFF);

        public byte A { get => (byte)(_argb >> 24); set => _argb = (_argb & 0x00FFFFFF) | value << 24; }
        public byte R => (byte)(_argb >> 16);
        public byte G => (byte)(_argb >> 8);
        public byte B => (byte)_argb;

        public static Color White => new(unchecked((int)0xFFFFFFFF));
        public static Color Black => new(unchecked((int)0xFF000000));
        public static Color LightGray => new(unchecked((int)0xFFD3D3D3));
        public static Color Transparent => new(0x00FFFFFF);

        public int ToArgb() => _argb;

        public static implicit operator int(Color color) => color._argb;

        public static Color Rgb(int red, int green, int blue) => new(red, green, blue);

        public static Color Argb(int alpha, int red, int green, int blue) => new(red, green, blue, alpha);

        public static int GetAlphaComponent(int color) => (color >> 24) & 0xFF;

        /// <summary>hsv[0] hue 0..360, hsv[1] saturation 0..1, hsv[2] value 0..1 (Skia's SkRGBToHSV).</summary>
        public static void ColorToHSV(Color color, float[] hsv)
        {
            int r = color.R, g = color.G, b = color.B;
            int max = Math.Max(r, Math.Max(g, b)), delta = max - Math.Min(r, Math.Min(g, b));
            hsv[2] = max / 255f;
            if (delta == 0)
            {
                hsv[0] = hsv[1] = 0;
                return;
            }
            hsv[1] = (float)delta / max;
            float h = r == max ? (float)(g - b) / delta : g == max ? 2 + (float)(b - r) / delta : 4 + (float)(r - g) / delta;
            h *= 60;
            hsv[0] = h < 0 ? h + 360 : h;
        }

        /// <summary>Skia's SkHSVToColor.</summary>
        public static Color HSVToColor(int alpha, float[] hsv)
        {
            float s = Math.Clamp(hsv[1], 0, 1), v = Math.Clamp(hsv[2], 0, 1);
            int vb = (int)MathF.Round(v * 255);
            if (s <= 1f / 4096) return new Color(vb, vb, vb, alpha);
            float hx = hsv[0] < 0 || hsv[0] >= 360 ? 0 : hsv[0] / 60;
            int w = (int)MathF.Floor(hx);
            float f = hx - w;
            int p = (int)MathF.Round((1 - s) * v * 255), q = (int)MathF.Round((1 - s * f) * v * 255), t = (int)MathF.Round((1 - s * (1 - f)) * v * 255);
            return w switch
            {
                0 => new Color(vb, t, p, alpha),
                1 => new Color(q, vb, p, alpha),
                2 => new Color(p, vb, t, alpha),
                3 => new Color(p, q, vb, alpha),
                4 => new Color(t, p, vb, alpha),
                _ => new Color(vb, p, q, alpha),
            };
        }

        internal string Hex => $"#{_argb:X8}";
    }
}
