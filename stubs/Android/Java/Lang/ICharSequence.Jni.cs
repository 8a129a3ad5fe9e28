// Stand-in for Java.Lang.ICharSequence (Mono.Android), its JNI side: a char sequence is a Java peer.
namespace Java.Lang
{
    public partial interface ICharSequence : Android.Runtime.IJavaObject
    {
    }
}
