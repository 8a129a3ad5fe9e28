// Stand-in for Android.Content.Res.Resources and Resources.Theme (Mono.Android): strings and plurals read from the
// app's Resources/values/*.xml.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Android.StandIn;

namespace Android.Content.Res
{
    public partial class Resources : Java.Lang.Object
    {
        private static readonly object Lock = new();
        private static Dictionary<string, XElement>? _values;

        public static Resources System { get; } = new();

        public string GetString(int id) => Host.UnescapeResourceString(Value("String", id).Value);

        /// <summary>English plural rules ("one" for 1, else "other"); the %d / %1$s specifiers take the arguments.</summary>
        public string GetQuantityString(int id, int quantity, params Java.Lang.Object[] formatArgs)
        {
            var items = Value("Plurals", id).Elements("item").ToDictionary(e => (string?)e.Attribute("quantity") ?? "", e => e.Value);
            var text = Host.UnescapeResourceString(quantity == 1 && items.TryGetValue("one", out var one) ? one : items["other"]);
            var next = 0;
            // Each specifier takes its argument's ToString, whatever the conversion letter. A
            // specifier with flags, width or precision, such as %.2f, is left in the text as
            // written, unlike Java's String.format.
            return Regex.Replace(text, @"%(?:(\d+)\$)?([a-zA-Z%])", m => m.Groups[2].Value == "%"
                ? "%"
                : formatArgs[m.Groups[1].Success ? int.Parse(m.Groups[1].Value) - 1 : next++]?.ToString() ?? "null");
        }

        /// <summary>The &lt;string&gt;/&lt;plurals&gt; element named by the id, from Resources/values/*.xml.</summary>
        private static XElement Value(string kind, int id)
        {
            lock (Lock)
                _values ??= Host.ResourceFiles("values")
                    .SelectMany(f => XDocument.Load(f).Root!.Elements())
                    .GroupBy(e => e.Name.LocalName + "/" + (string?)e.Attribute("name"))
                    .ToDictionary(g => g.Key, g => g.First());
            var name = Host.ResourceName(kind, id);
            return name != null && _values.TryGetValue(kind.ToLowerInvariant() + "/" + name, out var element)
                ? element
                : throw new NotFoundException($"{kind} resource ID #0x{id:x}");
        }

        public sealed partial class Theme : Java.Lang.Object
        {
            internal Theme() { }

            /// <summary>The stand-in has no theme attributes: nothing resolves.</summary>
            public bool ResolveAttribute(int resid, Util.TypedValue? outValue, bool resolveRefs) => false;
        }

        public partial class NotFoundException : Java.Lang.RuntimeException
        {
            public NotFoundException(string? name) : base(name) { }
        }
    }
}
