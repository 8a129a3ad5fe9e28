// Stand-in for the JNI constructor of AndroidX.Fragment.App.Fragment (Xamarin.AndroidX.Fragment): the peer of a
// fragment made on the Java side.
using System;
using Android.Runtime;

namespace AndroidX.Fragment.App
{
    public partial class Fragment
    {
        protected Fragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }
}
