// Stand-in for the JNI members of AndroidX.Fragment.App.DialogFragment (Xamarin.AndroidX.Fragment): a bound Java
// dialog fragment (its Java side an IJavaDialogFragment, such as the colour picker) builds the dialog it shows.
using System;
using Android.Runtime;
using Android.StandIn;

namespace AndroidX.Fragment.App
{
    public partial class DialogFragment
    {
        protected DialogFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        partial void CreatePeerDialog(ref Android.App.Dialog? dialog)
        {
            if (JavaObject is IJavaDialogFragment java)
                dialog = java.onCreateDialog(Context!);
        }
    }
}
