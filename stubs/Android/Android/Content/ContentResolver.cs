// Stand-in for Android.Content.ContentResolver (Mono.Android): the device's content providers.
namespace Android.Content
{
    public partial class ContentResolver : Java.Lang.Object
    {
        internal static ContentResolver Instance { get; } = new();
    }
}
