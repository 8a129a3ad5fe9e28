// Stand-in for the small Android.Runtime interop types of Mono.Android the colour-picker binding uses: JniHandleOwnership,
// IJavaObject, JValue, JNINativeWrapper, JavaArray<T>, CharSequence, XAPeerMembers, ResourceIdManager.
using System;
using System.Collections.Generic;
using Android.StandIn;
using Java.Interop;

namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
    }

    public partial interface IJavaObject : IDisposable
    {
        IntPtr Handle { get; }
    }

    /// <summary>A JNI call argument: an int, a bool or a reference, kept as one 64-bit value.</summary>
    public partial struct JValue
    {
        internal readonly long Value;

        public JValue(int value) => Value = value;

        public JValue(IntPtr value) => Value = (long)value;

        public JValue(IJavaObject? value) => Value = (long)(value?.Handle ?? IntPtr.Zero);
    }

    public static partial class JNINativeWrapper
    {
        /// <summary>The delegate itself: the stand-in runtime calls it directly, not from native code.</summary>
        public static Delegate CreateDelegate(Delegate dlg) => dlg;
    }

    public sealed partial class JavaArray<T>
    {
        /// <summary>A managed copy of the Java array (the real one returns a live JavaArray&lt;T&gt; : IList&lt;T&gt;).</summary>
        public static IList<T>? FromJniHandle(IntPtr handle, JniHandleOwnership transfer) => (T[]?)((T[]?)Jvm.Take(handle, transfer))?.Clone();
    }

    public static partial class CharSequence
    {
        public static IntPtr ToLocalJniHandle(Java.Lang.ICharSequence? value) => value == null ? IntPtr.Zero : JNIEnv.NewString(value.ToString());
    }

    public partial class XAPeerMembers : JniPeerMembers
    {
        public XAPeerMembers(string jniPeerTypeName, Type managedPeerType) : base(jniPeerTypeName, managedPeerType) { }
    }

    public static partial class ResourceIdManager
    {
        public static void UpdateIdValues() { }
    }
}
