// Stand-in for Java.Lang.Throwable and the exceptions the app and host throw (Mono.Android): a Throwable is a
// System.Exception, as in Xamarin.
namespace Java.Lang
{
    public partial class Throwable : global::System.Exception
    {
        public Throwable(string? message) : base(message) { }
    }

    public partial class Exception : Throwable
    {
        public Exception(string? message) : base(message) { }
    }

    public partial class RuntimeException : Exception
    {
        public RuntimeException(string? message) : base(message) { }
    }

    public partial class ClassCastException : RuntimeException
    {
        public ClassCastException(string? message) : base(message) { }
    }

    public partial class IllegalStateException : RuntimeException
    {
        public IllegalStateException(string? message) : base(message) { }
    }
}
