// Stand-in for Android.Runtime.JNIEnv (Mono.Android): the JNI calls of the colour-picker binding, served by the stand-in
// Java VM (Android.StandIn.Jvm), where a reference is a key into its table of Java-side objects.
using System;
using Android.StandIn;

namespace Android.Runtime
{
    public static partial class JNIEnv
    {
        public static IntPtr NewGlobalRef(IntPtr jobject) => Jvm.NewRef(Jvm.Target(jobject));

        public static void DeleteGlobalRef(IntPtr jobject) => Jvm.DeleteRef(jobject);

        public static void DeleteLocalRef(IntPtr jobject) => Jvm.DeleteRef(jobject);

        public static IntPtr GetObjectClass(IntPtr jobject) => Jvm.NewRef(Jvm.FindClass(Jvm.ClassName(Jvm.Target(jobject)!)));

        public static bool IsInstanceOf(IntPtr obj, IntPtr clazz) => Jvm.IsInstanceOf(Jvm.Target(obj)!, (Jvm.JavaClass)Jvm.Target(clazz)!);

        public static string GetClassNameFromInstance(IntPtr jobject) => Jvm.ClassName(Jvm.Target(jobject)!).Replace('/', '.');

        /// <summary>Makes a Java object of the class: a stand-in Java class, or else the callable wrapper of a managed peer.</summary>
        public static IntPtr StartCreateInstance(string jniClassName, string jniCtorSignature) =>
            Jvm.NewRef(Jvm.New(jniClassName, []));

        public static void FinishCreateInstance(IntPtr instance, string jniCtorSignature) { }

        public static IntPtr GetMethodID(IntPtr kls, string name, string signature) => Jvm.NewRef(new Jvm.MethodId(name, signature));

        public static IntPtr CallObjectMethod(IntPtr jobject, IntPtr jmethod) => Jvm.NewRef(Call(jobject, jmethod, []));

        public static int CallIntMethod(IntPtr jobject, IntPtr jmethod) => (int)Call(jobject, jmethod, [])!;

        public static unsafe bool CallBooleanMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) => (bool)Call(jobject, jmethod, parms)!;

        public static unsafe void CallVoidMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) => Call(jobject, jmethod, parms);

        private static unsafe object? Call(IntPtr jobject, IntPtr jmethod, JValue* parms) =>
            Call(jobject, jmethod, Jvm.Arguments(((Jvm.MethodId)Jvm.Target(jmethod)!).Signature, i => parms[i].Value));

        private static object? Call(IntPtr jobject, IntPtr jmethod, object?[] args)
        {
            var method = (Jvm.MethodId)Jvm.Target(jmethod)!;
            return Jvm.Call(Jvm.Target(jobject)!, method.Name, method.Signature, args);
        }

        public static IntPtr NewString(string? text) => Jvm.NewRef(text);

        public static string? GetString(IntPtr value, JniHandleOwnership transfer) => (string?)Jvm.Take(value, transfer);

        public static IntPtr ToLocalJniHandle(IJavaObject? value) => value == null ? IntPtr.Zero : NewGlobalRef(value.Handle);

        /// <summary>A new Java int[] holding a copy of the array.</summary>
        public static IntPtr NewArray(int[]? array) => Jvm.NewRef(array?.Clone());

        public static void CopyArray(IntPtr src, int[] dest) => ((int[])Jvm.Target(src)!).CopyTo(dest, 0);

        public static void CopyArray(int[] src, IntPtr dest) => src.CopyTo((int[])Jvm.Target(dest)!, 0);

        /// <summary>A managed copy of the Java array.</summary>
        public static Array? GetArray(IntPtr array_ptr, JniHandleOwnership transfer, Type element_type) =>
            (Array?)((Array?)Jvm.Take(array_ptr, transfer))?.Clone();
    }
}
