// Stand-in for Java.Lang.Class (Mono.Android): wraps the managed type it was made from.
namespace Java.Lang
{
    public sealed partial class Class : Object
    {
        private Class(System.Type type) => Type = type;

        public System.Type Type { get; }

        public string? Name => Type.FullName;

        public static Class FromType(System.Type type) => new Class(type);
    }
}
