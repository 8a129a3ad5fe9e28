// Stand-in for Java.Lang.Annotation.IAnnotation (Mono.Android): base of the binding's annotation interfaces.
namespace Java.Lang.Annotation
{
    public partial interface IAnnotation : Android.Runtime.IJavaObject
    {
        Class AnnotationType();
    }
}
