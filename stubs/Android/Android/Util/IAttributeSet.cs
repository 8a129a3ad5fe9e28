// Stand-in for Android.Util.IAttributeSet (Mono.Android): the XML attributes a view or preference is inflated with.
namespace Android.Util
{
    public partial interface IAttributeSet : Android.Runtime.IJavaObject
    {
    }
}
