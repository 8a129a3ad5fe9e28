// Stand-in for Android.Content.ContentResolver, ContentUris and Android.Database.ICursor
// (Mono.Android): the device's content providers; here the calendar provider (StandIn/CalendarProvider.cs).
using Android.Database;

namespace Android.Content
{
    public partial class ContentResolver : Java.Lang.Object
    {
        internal static ContentResolver Instance { get; } = new();

        /// <summary>Queries the provider of the URI's authority; null for an unknown provider.</summary>
        public ICursor? Query(Net.Uri uri, string[]? projection, string? selection, string[]? selectionArgs, string? sortOrder) =>
            uri.Authority == Provider.CalendarContract.Authority
                ? StandIn.Host.Calendar.Query(uri, projection, selection, selectionArgs, sortOrder)
                : null;
    }

    public partial class ContentUris : Java.Lang.Object
    {
        public static Net.Uri.Builder AppendId(Net.Uri.Builder builder, long id) => builder.AppendPath(id.ToString());

        public static Net.Uri WithAppendedId(Net.Uri? contentUri, long id) => AppendId(contentUri!.BuildUpon(), id).Build();
    }
}

namespace Android.Database
{
    public partial interface ICursor : System.IDisposable
    {
        int Count { get; }
        int GetInt(int columnIndex);
        long GetLong(int columnIndex);
        string? GetString(int columnIndex);
        bool MoveToFirst();
        bool MoveToNext();
    }
}
