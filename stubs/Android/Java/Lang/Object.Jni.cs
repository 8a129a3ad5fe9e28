// Stand-in for the JNI members of Java.Lang.Object (Mono.Android): a peer's Handle is a reference into the
// stand-in Java VM (Android.StandIn.Jvm); an object made in managed code gets its Java object (an Acw) when its
// Handle is first read.
using System;
using Android.Runtime;
using Android.StandIn;
using Java.Interop;

namespace Java.Lang
{
    public partial class Object : IJavaObject, IJavaPeerable
    {
        private static readonly JniPeerMembers _members = new XAPeerMembers("java/lang/Object", typeof(Object));

        private IntPtr _handle;

        /// <summary>Set by the (IntPtr, JniHandleOwnership) constructor: the Java object comes from there, not from an Acw.</summary>
        private readonly bool _boundPeer;

        public Object(IntPtr handle, JniHandleOwnership transfer)
        {
            _boundPeer = true;
            SetHandle(handle, transfer);
        }

        public IntPtr Handle => _handle != IntPtr.Zero || _boundPeer ? _handle : _handle = Jvm.NewAcw(this);

        public JniObjectReference PeerReference => new(Handle);

        public virtual JniPeerMembers JniPeerMembers => _members;

        protected virtual IntPtr ThresholdClass => _members.JniPeerType.PeerReference.Handle;

        protected virtual Type ThresholdType => _members.ManagedPeerType;

        /// <summary>The Java object behind this peer, if it has one yet.</summary>
        internal object? JavaObject => Jvm.Target(_handle);

        /// <summary>Makes this the peer of the Java object; with DoNotTransfer it takes a reference of its own.</summary>
        protected void SetHandle(IntPtr value, JniHandleOwnership transfer)
        {
            _handle = transfer == JniHandleOwnership.DoNotTransfer ? JNIEnv.NewGlobalRef(value) : value;
            if (_handle != IntPtr.Zero) Jvm.SetPeer(_handle, this);
        }

        public static T? GetObject<T>(IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject =>
            (T?)(object?)Jvm.GetObject(handle, transfer, typeof(T));

        public static T? GetObject<T>(IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject =>
            GetObject<T>(handle, transfer);
    }
}
