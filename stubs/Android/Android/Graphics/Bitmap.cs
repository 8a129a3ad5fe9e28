// Stand-in for Android.Graphics.Bitmap, Canvas and Paint (Mono.Android): no renderer; a bitmap knows its size
// and keeps a line per draw call made on it.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Android.Graphics
{
    public sealed partial class Bitmap : Java.Lang.Object
    {
        private Bitmap(int width, int height) { Width = width; Height = height; }

        public int Width { get; }

        public int Height { get; }

        /// <summary>Stand-in only: the draw calls made on this bitmap, e.g. "circle 5,5 r5 #FF112233".</summary>
        public List<string> DrawCalls { get; } = new();

        public static Bitmap? CreateBitmap(int width, int height, Config? config) => new(width, height);

        public sealed partial class Config : Java.Lang.Object
        {
            private Config() { }

            public static Config? Argb8888 { get; } = new();
        }
    }

    public partial class Canvas : Java.Lang.Object
    {
        private readonly Bitmap _bitmap;

        public Canvas(Bitmap bitmap) => _bitmap = bitmap;

        public virtual void DrawCircle(float cx, float cy, float radius, Paint paint) =>
            Record($"circle {cx},{cy} r{radius} {paint.Color.Hex}");

        public virtual void DrawRoundRect(float left, float top, float right, float bottom, float rx, float ry, Paint paint) =>
            Record($"roundrect {left},{top},{right},{bottom} r{rx},{ry} {paint.Color.Hex}");

        internal void Record(FormattableString call) => _bitmap.DrawCalls.Add(call.ToString(CultureInfo.InvariantCulture));
    }

    public partial class Paint : Java.Lang.Object
    {
        public virtual Color Color { get; set; } = Color.Black;

        public virtual void SetARGB(int a, int r, int g, int b) => Color = Color.Argb(a, r, g, b);
    }
}
