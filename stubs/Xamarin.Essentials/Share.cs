// Stand-in for Xamarin.Essentials.Share, ShareFileRequest and ShareFile: a share is recorded as handed to the share sheet.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Share
    {
        /// <summary>Stand-in control: the shares the app handed to the system share sheet (the device prints them).</summary>
        public static List<ShareFileRequest> Requests { get; } = new();

        public static Task RequestAsync(ShareFileRequest request)
        {
            Requests.Add(request);
            return Task.CompletedTask;
        }
    }

    public class ShareFileRequest
    {
        public string Title { get; set; }

        public ShareFile File { get; set; }
    }

    public class ShareFile : FileBase
    {
        public ShareFile(string fullPath) : base(fullPath) { }
    }
}
