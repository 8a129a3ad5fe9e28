// Stand-in host: the Java VM behind the JNI runtime. A JNI reference (IntPtr) is a key into a table of Java-side
// objects: plain C# objects standing in for Java instances (strings, int arrays, instances of the stand-in Java
// classes marked [JavaClass]) or an Acw, the Java object of a peer made in managed code. A Java object has at most
// one managed peer. Member ids are routed by name to the stand-in Java class's public members; a call on an Acw
// goes to the peer through the [Register] connector, as Java's native methods do.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Runtime;

namespace Android.StandIn
{
    /// <summary>Marks a stand-in class as the Java side of the named Java class (JNI form, e.g. "a/b/C$D").</summary>
    [AttributeUsage(AttributeTargets.Class)]
    internal sealed class JavaClassAttribute(string name) : Attribute
    {
        public string Name { get; } = name;
    }

    internal static class Jvm
    {
        /// <summary>The Java object of an Android callable wrapper: its behaviour lives in its managed peer.</summary>
        public sealed class Acw(string className)
        {
            public string ClassName { get; } = className;
        }

        /// <summary>A java.lang.Class; Type is the stand-in Java class behind it, if any.</summary>
        public sealed record JavaClass(string Name, Type? Type);

        public sealed record MethodId(string Name, string Signature);

        private const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private static readonly object Lock = new();
        private static readonly Dictionary<IntPtr, object> References = new();
        private static readonly Dictionary<object, Java.Lang.Object> Peers = new(ReferenceEqualityComparer.Instance);
        private static readonly Dictionary<string, JavaClass> Classes = new();
        private static long _lastReference = 0x1000;

        /// <summary>A new reference to the Java object; IntPtr.Zero for null.</summary>
        public static IntPtr NewRef(object? javaObject)
        {
            if (javaObject == null) return IntPtr.Zero;
            lock (Lock)
            {
                var reference = (IntPtr)(++_lastReference);
                References[reference] = javaObject;
                return reference;
            }
        }

        /// <summary>The Java object a reference points to; null for IntPtr.Zero.</summary>
        public static object? Target(IntPtr reference)
        {
            if (reference == IntPtr.Zero) return null;
            lock (Lock)
                return References.TryGetValue(reference, out var javaObject) ? javaObject : throw new InvalidOperationException($"JNI ERROR: invalid reference 0x{reference:x}");
        }

        public static void DeleteRef(IntPtr reference)
        {
            lock (Lock) References.Remove(reference);
        }

        /// <summary>The Java object, releasing the reference when it is handed over.</summary>
        internal static object? Take(IntPtr reference, JniHandleOwnership transfer)
        {
            var javaObject = Target(reference);
            if (transfer != JniHandleOwnership.DoNotTransfer) DeleteRef(reference);
            return javaObject;
        }

        public static JavaClass FindClass(string name)
        {
            lock (Lock)
            {
                if (!Classes.TryGetValue(name, out var javaClass))
                    Classes[name] = javaClass = new JavaClass(name, typeof(Jvm).Assembly.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<JavaClassAttribute>()?.Name == name));
                return javaClass;
            }
        }

        public static string ClassName(object javaObject) => javaObject switch
        {
            Acw acw => acw.ClassName,
            string => "java/lang/String",
            int[] => "[I",
            JavaClass => "java/lang/Class",
            _ => javaObject.GetType().GetCustomAttribute<JavaClassAttribute>(true)?.Name ?? "java/lang/Object",
        };

        /// <summary>The Java class name a managed type is bound to: the [Register] name of it or its nearest bound base.</summary>
        internal static string JavaClassName(Type type) =>
            type.GetCustomAttribute<RegisterAttribute>(false)?.Name ?? (type.BaseType is { } baseType ? JavaClassName(baseType) : "java/lang/Object");

        /// <summary>A new Java object of the class: a stand-in Java class's instance made by the constructor taking these arguments, else an Acw.</summary>
        internal static object New(string className, object?[] args) =>
            FindClass(className).Type is { } type
                ? type.GetConstructors().First(c => c.GetParameters().Length == args.Length).Invoke(BindingFlags.DoNotWrapExceptions, null, args, null)
                : new Acw(className);

        /// <summary>The Java object of a peer made in managed code, made on first use.</summary>
        internal static IntPtr NewAcw(Java.Lang.Object peer)
        {
            var acw = new Acw(RegisteredNames(peer.GetType()).FirstOrDefault() ?? peer.GetType().FullName!.Replace('.', '/'));
            lock (Lock) Peers[acw] = peer;
            return NewRef(acw);
        }

        internal static void SetPeer(IntPtr reference, Java.Lang.Object peer)
        {
            var javaObject = Target(reference)!;
            lock (Lock) Peers[javaObject] = peer;
        }

        /// <summary>
        /// The managed peer of the Java object behind the reference, as Java.Lang.Object.GetObject gives it: the
        /// existing one, or a new one made by the (IntPtr, JniHandleOwnership) constructor of the managed type bound
        /// to the object's Java class (or of the asked type, or its Invoker for an interface).
        /// </summary>
        internal static Java.Lang.Object? GetObject(IntPtr reference, JniHandleOwnership transfer, Type type)
        {
            var javaObject = Target(reference);
            if (javaObject == null) return null;
            Java.Lang.Object? peer;
            lock (Lock) Peers.TryGetValue(javaObject, out peer);
            if (peer != null && type.IsInstanceOfType(peer))
            {
                if (transfer != JniHandleOwnership.DoNotTransfer) DeleteRef(reference);
                return peer;
            }
            var peerType = BoundType(ClassName(javaObject), type) ?? (type.IsInterface || type.IsAbstract ? type.Assembly.GetType(type.FullName + "Invoker", true)! : type);
            return (Java.Lang.Object)Activator.CreateInstance(peerType, AnyInstance, null, [reference, transfer], null)!;
        }

        /// <summary>The managed peer of a Java object, made when it has none.</summary>
        public static Java.Lang.Object? PeerOf(object? javaObject) =>
            GetObject(NewRef(javaObject), JniHandleOwnership.TransferLocalRef, typeof(Java.Lang.Object));

        private static Type? BoundType(string className, Type type) =>
            Host.LoadedTypes().FirstOrDefault(t => t.IsClass && !t.IsAbstract && type.IsAssignableFrom(t) && t.GetCustomAttribute<RegisterAttribute>(false)?.Name == className);

        /// <summary>The [Register] names of a managed type, its bases and its interfaces: the Java classes its Acw is an instance of.</summary>
        private static IEnumerable<string> RegisteredNames(Type type)
        {
            for (var t = type; t != null; t = t.BaseType)
                if (t.GetCustomAttribute<RegisterAttribute>(false) is { } register) yield return register.Name;
            foreach (var i in type.GetInterfaces())
                if (i.GetCustomAttribute<RegisterAttribute>(false) is { } register) yield return register.Name;
        }

        internal static bool IsInstanceOf(object javaObject, JavaClass javaClass)
        {
            if (javaObject is not Acw acw) return javaClass.Type?.IsInstanceOfType(javaObject) ?? ClassName(javaObject) == javaClass.Name;
            lock (Lock) return acw.ClassName == javaClass.Name || RegisteredNames(Peers[acw].GetType()).Contains(javaClass.Name);
        }

        /// <summary>The arguments of a JNI call as Java-side values, read by the kinds in the method signature.</summary>
        internal static object?[] Arguments(string signature, Func<int, long> raw)
        {
            var args = new List<object?>();
            for (var i = 1; signature[i] != ')'; i++)
            {
                var kind = signature[i];
                if (kind == '[') { while (signature[i] == '[') i++; if (signature[i] == 'L') i = signature.IndexOf(';', i); }
                else if (kind == 'L') i = signature.IndexOf(';', i);
                var value = raw(args.Count);
                args.Add(kind switch
                {
                    'Z' => value != 0,
                    'I' => (int)value,
                    'L' or '[' => Target((IntPtr)value),
                    _ => throw new NotSupportedException($"JNI argument kind {kind} in {signature}"),
                });
            }
            return args.ToArray();
        }

        /// <summary>
        /// Calls the Java method name(signature) on a Java object: a public method of a stand-in Java object, or, on an
        /// Acw, the peer's member registered with that name and signature, through its connector's native callback.
        /// </summary>
        public static object? Call(object javaObject, string name, string signature, params object?[] args)
        {
            if (javaObject is not Acw acw)
                return Method(javaObject.GetType(), name, args.Length, BindingFlags.Instance).Invoke(javaObject, BindingFlags.DoNotWrapExceptions, null, args, null);
            Java.Lang.Object peer;
            lock (Lock) peer = Peers[acw];
            var register = RegisteredMembers(peer.GetType()).First(r => r.Register.Name == name && r.Register.Signature == signature);
            var connector = register.Register.Connector!.Split(':', 2);
            var handlerType = connector.Length > 1 ? Type.GetType(connector[1].Replace('/', '+'), true)! : register.Method.DeclaringType!;
            var handler = (Delegate)handlerType.GetMethod(connector[0], BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)!.Invoke(null, null)!;
            var references = new List<IntPtr> { NewRef(acw) };
            var jniArgs = new List<object?> { IntPtr.Zero, references[0] };
            foreach (var arg in args)
                if (arg is int or bool) jniArgs.Add(arg);
                else { references.Add(NewRef(arg)); jniArgs.Add(references[^1]); }
            try
            {
                var result = handler.Method.Invoke(handler.Target, BindingFlags.DoNotWrapExceptions, null, jniArgs.ToArray(), null);
                return result is IntPtr reference ? Take(reference, JniHandleOwnership.TransferLocalRef) : result;
            }
            finally
            {
                foreach (var reference in references) DeleteRef(reference);
            }
        }

        internal static object? CallStatic(JavaClass javaClass, string name, object?[] args) =>
            Method(javaClass.Type!, name, args.Length, BindingFlags.Static).Invoke(null, BindingFlags.DoNotWrapExceptions, null, args, null);

        internal static object? GetStatic(JavaClass javaClass, string name) =>
            javaClass.Type!.GetField(name, BindingFlags.Public | BindingFlags.Static)?.GetValue(null) ?? throw new MissingFieldException(javaClass.Name, name);

        private static MethodInfo Method(Type type, string name, int parameterCount, BindingFlags binding) =>
            type.GetMethods(binding | BindingFlags.Public).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameterCount)
            ?? throw new MissingMethodException(type.FullName, name);

        private static IEnumerable<(MethodInfo Method, RegisterAttribute Register)> RegisteredMembers(Type type)
        {
            var methods = new List<MethodInfo>();
            for (var t = type; t != null; t = t.BaseType) methods.AddRange(t.GetMethods(AnyInstance | BindingFlags.DeclaredOnly));
            methods.AddRange(type.GetInterfaces().SelectMany(i => i.GetMethods()));
            return methods.Select(m => (m, m.GetCustomAttribute<RegisterAttribute>(false)!)).Where(r => r.Item2?.Connector is { Length: > 0 });
        }
    }
}
