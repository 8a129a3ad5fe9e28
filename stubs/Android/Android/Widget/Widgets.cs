// Stand-in for the layouts and plain widgets of Android.Widget (Mono.Android): LinearLayout, FrameLayout,
// GridLayout, ImageView, ProgressBar and SeekBar.
using System;
using Android.Content;
using Android.Graphics;
using Android.Views;

namespace Android.Widget
{
    public partial class LinearLayout : ViewGroup
    {
        public LinearLayout(Context? context) : base(context) { }
    }

    public partial class FrameLayout : ViewGroup
    {
        public FrameLayout(Context? context) : base(context) { }
    }

    public partial class GridLayout : ViewGroup
    {
        public GridLayout(Context? context) : base(context) { }
    }

    public partial class ImageView : View
    {
        internal int ImageResource;
        internal Bitmap? ImageBitmap;

        public ImageView(Context? context) : base(context) { }

        public virtual void SetImageResource(int resId)
        {
            ImageResource = resId;
            ImageBitmap = null;
        }

        public virtual void SetImageBitmap(Bitmap? bm)
        {
            ImageBitmap = bm;
            ImageResource = 0;
        }
    }

    public partial class ProgressBar : View
    {
        private int _min, _max = 100, _progress;

        public ProgressBar(Context? context) : base(context) { }

        /// <summary>
        /// Unlike Android, a Min above Max (or Max below Min) is not clamped; Progress then settles
        /// at Min.
        /// </summary>
        public virtual int Min { get => _min; set { _min = value; Progress = _progress; } }

        public virtual int Max { get => _max; set { _max = value; Progress = _progress; } }

        /// <summary>Kept within Min..Max, as Android does.</summary>
        public virtual int Progress { get => _progress; set => _progress = Math.Max(_min, Math.Min(_max, value)); }
    }

    public partial class SeekBar : ProgressBar
    {
        public SeekBar(Context? context) : base(context) { }
    }
}
