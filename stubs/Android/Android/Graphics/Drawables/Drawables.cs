// Stand-in for Android.Graphics.Drawables Drawable, ColorDrawable and GradientDrawable (Mono.Android): they keep
// their colours; Draw records a line on the canvas's bitmap.
using System;

namespace Android.Graphics.Drawables
{
    public abstract partial class Drawable : Java.Lang.Object
    {
        internal int Left, Top, Right, Bottom;

        public void SetBounds(int left, int top, int right, int bottom) => (Left, Top, Right, Bottom) = (left, top, right, bottom);

        public virtual void Draw(Canvas canvas) => canvas.Record($"rect {Left},{Top},{Right},{Bottom} {Describe()}");

        /// <summary>Stand-in only: the drawable's colours for printing, e.g. "fill #FFFFFFFF stroke 2 #FF000000".</summary>
        internal abstract string Describe();
    }

    public partial class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color) => Color = color;

        public virtual Color Color { get; set; }

        internal override string Describe() => Color.Hex;
    }

    public partial class GradientDrawable : Drawable
    {
        internal Color? Fill;
        internal int StrokeWidth;
        internal Color? Stroke;

        public virtual void SetColor(int argb) => Fill = new Color(argb);

        public virtual void SetStroke(int width, Color color) => (StrokeWidth, Stroke) = (width, color);

        internal override string Describe() => $"{(Fill is { } f ? "fill " + f.Hex : "")}{(Stroke is { } s ? $" stroke {StrokeWidth} {s.Hex}" : "")}".Trim();
    }
}
