// Stand-in for Android.Text.ITextWatcher and IEditable (Mono.Android): implemented and passed by the colour-picker binding.
using Java.Lang;

namespace Android.Text
{
    public partial interface ITextWatcher : Android.Runtime.IJavaObject
    {
        void AfterTextChanged(IEditable? s);

        void BeforeTextChanged(ICharSequence? s, int start, int count, int after);

        void OnTextChanged(ICharSequence? s, int start, int before, int count);
    }

    public partial interface IEditable : ICharSequence
    {
    }
}
