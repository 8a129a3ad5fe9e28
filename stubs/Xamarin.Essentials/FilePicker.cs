// Stand-in for Xamarin.Essentials.FilePicker, PickOptions, FileBase and FileResult: the device chooses the file beforehand.
using System.IO;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class FilePicker
    {
        /// <summary>Stand-in control: full path of the file the user picks next; null = the user cancels.</summary>
        public static string NextPick { get; set; }

        public static Task<FileResult> PickAsync(PickOptions options = null)
        {
            var path = NextPick;
            NextPick = null;
            return Task.FromResult(path == null ? null : new FileResult(path));
        }
    }

    public class PickOptions
    {
    }

    public abstract class FileBase
    {
        internal FileBase(string fullPath) => FullPath = fullPath;

        public string FullPath { get; }

        public Task<Stream> OpenReadAsync() => Task.FromResult<Stream>(File.OpenRead(FullPath));
    }

    public class FileResult : FileBase
    {
        public FileResult(string fullPath) : base(fullPath) { }
    }
}
