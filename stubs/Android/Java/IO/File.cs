// Stand-in for Java.IO.File (Mono.Android): a path.
namespace Java.IO
{
    public partial class File : Lang.Object
    {
        public File(string pathname) => AbsolutePath = System.IO.Path.GetFullPath(pathname);

        public string AbsolutePath { get; }
    }
}
