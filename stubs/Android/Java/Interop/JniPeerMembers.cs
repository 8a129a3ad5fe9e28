// Stand-in for Java.Interop.JniPeerMembers, JniType, JniObjectReference, JniArgumentValue and IJavaPeerable
// (Java.Interop): member ids "name.signature" are routed by the stand-in Java VM (Android.StandIn.Jvm) to the
// methods and fields of the Java-side object or class.
using System;
using Android.StandIn;

namespace Java.Interop
{
    public partial interface IJavaPeerable
    {
        JniObjectReference PeerReference { get; }
    }

    public partial struct JniObjectReference
    {
        public JniObjectReference(IntPtr handle) => Handle = handle;

        public IntPtr Handle { get; }
    }

    /// <summary>A JNI call argument: an int, a bool or a reference, kept as one 64-bit value.</summary>
    public partial struct JniArgumentValue
    {
        internal readonly long Value;

        public JniArgumentValue(bool value) => Value = value ? 1 : 0;

        public JniArgumentValue(int value) => Value = value;

        public JniArgumentValue(IntPtr value) => Value = (long)value;
    }

    public sealed partial class JniType
    {
        internal JniType(string name) => PeerReference = new JniObjectReference(Jvm.NewRef(Jvm.FindClass(name)));

        public JniObjectReference PeerReference { get; }
    }

    public partial class JniPeerMembers
    {
        private readonly string _jniPeerTypeName;
        private JniType? _jniPeerType;

        public JniPeerMembers(string jniPeerTypeName, Type managedPeerType)
        {
            _jniPeerTypeName = jniPeerTypeName;
            ManagedPeerType = managedPeerType;
            InstanceMethods = new JniInstanceMethods();
            StaticMethods = new JniStaticMethods(this);
            StaticFields = new JniStaticFields(this);
        }

        public JniType JniPeerType => _jniPeerType ??= new JniType(_jniPeerTypeName);

        public Type ManagedPeerType { get; }

        public JniInstanceMethods InstanceMethods { get; }

        public JniStaticMethods StaticMethods { get; }

        public JniStaticFields StaticFields { get; }

        private Jvm.JavaClass JavaClass => (Jvm.JavaClass)Jvm.Target(JniPeerType.PeerReference.Handle)!;

        private static (string Name, string Signature) Split(string encodedMember) =>
            (encodedMember[..encodedMember.IndexOf('.')], encodedMember[(encodedMember.IndexOf('.') + 1)..]);

        public sealed partial class JniInstanceMethods
        {
            /// <summary>Makes the Java object of the declaring type's Java class with the constructor's arguments.</summary>
            public unsafe JniObjectReference StartCreateInstance(string constructorSignature, Type declaringType, JniArgumentValue* parameters) =>
                new(Jvm.NewRef(Jvm.New(Jvm.JavaClassName(declaringType), Jvm.Arguments(constructorSignature, i => parameters[i].Value))));

            /// <summary>
            /// An empty body in this stub, because StartCreateInstance already builds and
            /// constructs the whole Java object, whereas in Java.Interop FinishCreateInstance can
            /// run the constructor on an object that StartCreateInstance only allocated.
            /// </summary>
            public unsafe void FinishCreateInstance(string constructorSignature, IJavaPeerable self, JniArgumentValue* parameters) { }

            public unsafe void InvokeVirtualVoidMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) =>
                Invoke(encodedMember, self, parameters);

            public unsafe void InvokeAbstractVoidMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) =>
                Invoke(encodedMember, self, parameters);

            public unsafe JniObjectReference InvokeVirtualObjectMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) =>
                new(Jvm.NewRef(Invoke(encodedMember, self, parameters)));

            public unsafe JniObjectReference InvokeAbstractObjectMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) =>
                new(Jvm.NewRef(Invoke(encodedMember, self, parameters)));

            private unsafe object? Invoke(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters)
            {
                var (name, signature) = Split(encodedMember);
                return Jvm.Call(Jvm.Target(self.PeerReference.Handle)!, name, signature, Jvm.Arguments(signature, i => parameters[i].Value));
            }
        }

        public sealed partial class JniStaticMethods
        {
            private readonly JniPeerMembers _members;

            internal JniStaticMethods(JniPeerMembers members) => _members = members;

            public unsafe JniObjectReference InvokeObjectMethod(string encodedMember, JniArgumentValue* parameters)
            {
                var (name, signature) = Split(encodedMember);
                return new(Jvm.NewRef(Jvm.CallStatic(_members.JavaClass, name, Jvm.Arguments(signature, i => parameters[i].Value))));
            }
        }

        public sealed partial class JniStaticFields
        {
            private readonly JniPeerMembers _members;

            internal JniStaticFields(JniPeerMembers members) => _members = members;

            /// <summary>
            /// In this stub only the name before the dot picks the field and the signature after it
            /// is never checked, while Java.Interop looks the field up by both name and signature.
            /// </summary>
            public JniObjectReference GetObjectValue(string encodedMember) =>
                new(Jvm.NewRef(Jvm.GetStatic(_members.JavaClass, Split(encodedMember).Name)));
        }
    }
}
