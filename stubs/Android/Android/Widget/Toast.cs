// Stand-in for Android.Widget.Toast and ToastLength (Mono.Android): a shown toast is recorded in Host.Toasts.
using Android.Content;

namespace Android.Widget
{
    public enum ToastLength
    {
        Long = 1,
    }

    public partial class Toast : Java.Lang.Object
    {
        private readonly string _text;

        private Toast(string? text) => _text = text ?? "";

        /// <summary>
        /// Context and duration are ignored, unlike Android, which uses both.
        /// </summary>
        public static Toast? MakeText(Context? context, string? text, ToastLength duration) => new(text);

        public static Toast? MakeText(Context? context, int resId, ToastLength duration) =>
            new(Content.Res.Resources.System.GetString(resId));

        public virtual void Show()
        {
            lock (StandIn.Host.Toasts) StandIn.Host.Toasts.Add(_text);
        }
    }
}
