// Stand-in for Android.Content.ComponentName (Mono.Android).
namespace Android.Content
{
    public sealed partial class ComponentName : Java.Lang.Object
    {
        public ComponentName(string pkg, string cls)
        {
            PackageName = pkg;
            ClassName = cls;
        }

        public ComponentName(Context pkg, string cls) : this(pkg.PackageName ?? "", cls) { }

        public ComponentName(Context pkg, Java.Lang.Class cls) : this(pkg, cls.Name ?? "") { }

        public string PackageName { get; }

        public string ClassName { get; }

        public override bool Equals(object? obj) => obj is ComponentName other && other.PackageName == PackageName && other.ClassName == ClassName;

        public override int GetHashCode() => (PackageName + "/" + ClassName).GetHashCode();

        public override string ToString() => $"ComponentInfo{{{PackageName}/{ClassName}}}";
    }
}
