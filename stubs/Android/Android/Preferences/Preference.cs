// Stand-in for Android.Preferences.Preference (Mono.Android): a binding of android.preference.Preference; its
// Java side (Android.StandIn.JavaPreference) keeps the key, the context and the persisted value.
using System;
using Android.Runtime;
using Java.Interop;

namespace Android.Preferences
{
    [Register("android/preference/Preference", DoNotGenerateAcw = true)]
    public partial class Preference : Java.Lang.Object
    {
        private static readonly JniPeerMembers _members = new XAPeerMembers("android/preference/Preference", typeof(Preference));

        protected Preference(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public override JniPeerMembers JniPeerMembers => _members;

        public unsafe string? Key
        {
            get => JNIEnv.GetString(_members.InstanceMethods.InvokeVirtualObjectMethod("getKey.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
            set
            {
                var native_value = JNIEnv.NewString(value);
                try
                {
                    JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                    __args[0] = new JniArgumentValue(native_value);
                    _members.InstanceMethods.InvokeVirtualVoidMethod("setKey.(Ljava/lang/String;)V", this, __args);
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }
    }
}
