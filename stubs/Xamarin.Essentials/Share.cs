// Stand-in for Xamarin.Essentials.Share, ShareFileRequest and ShareFile: the file is handed to the share sheet,
// an activity outside the app that the device records.
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Share
    {
        public static Task RequestAsync(ShareFileRequest request)
        {
            var intent = new Android.Content.Intent("android.intent.action.SEND");
            intent.SetData(Android.Net.Uri.Parse("file://" + request.File.FullPath));
            intent.PutExtra("android.intent.extra.TITLE", request.Title);
            Android.StandIn.Host.StartedOutside.Add(intent);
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
