// Stand-in for Android.Net.Uri (Mono.Android): an immutable URI string with its parts.
using System.Collections.Generic;
using System.Linq;

namespace Android.Net
{
    public partial class Uri : Java.Lang.Object
    {
        private readonly string _uri;

        private Uri(string uri)
        {
            _uri = uri;
            var colon = uri.IndexOf(':');
            Scheme = colon > 0 ? uri[..colon] : null;
            var rest = uri[(colon + 1)..];
            var hash = rest.IndexOf('#');
            if (hash >= 0) rest = rest[..hash];
            if (rest.StartsWith("//"))
            {
                var end = rest.IndexOfAny(['/', '?'], 2);
                Authority = end < 0 ? rest[2..] : rest[2..end];
                rest = end < 0 ? "" : rest[end..];
            }
            var query = rest.IndexOf('?');
            Path = query < 0 ? rest : rest[..query];
        }

        public string? Scheme { get; }

        /// <summary>The authority (for content URIs the provider, e.g. com.android.calendar).</summary>
        public string? Authority { get; }

        public string? Host => Authority?.Split('@').Last().Split(':')[0];

        public string? Path { get; }

        public IList<string> PathSegments => (Path ?? "").Split('/').Where(s => s.Length > 0).Select(System.Uri.UnescapeDataString).ToList();

        public static Uri Parse(string uriString) => new(uriString);

        /// <summary>
        /// Android encodes the scheme-specific part and the fragment; this stub joins them as
        /// given.
        /// </summary>
        public static Uri FromParts(string scheme, string ssp, string? fragment) =>
            new($"{scheme}:{ssp}{(fragment == null ? "" : "#" + fragment)}");

        public Builder BuildUpon() => new(_uri);

        public override string ToString() => _uri;

        public override bool Equals(object? obj) => obj is Uri other && other._uri == _uri;

        public override int GetHashCode() => _uri.GetHashCode();

        public sealed partial class Builder : Java.Lang.Object
        {
            private string _uri;

            internal Builder(string uri) => _uri = uri;

            public Builder AppendPath(string? newSegment)
            {
                // The segment goes on the end of the whole string, so any query or fragment ends
                // up before it, unlike Android's builder.
                _uri = _uri.TrimEnd('/') + "/" + System.Uri.EscapeDataString(newSegment ?? "");
                return this;
            }

            public Uri Build() => new(_uri);
        }
    }
}
