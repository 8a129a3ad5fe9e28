// Stand-in for Android.Views.LayoutInflater (Mono.Android): builds views from the app's Resources/layout XML:
// element names give the class; the id, text, visibility and background the layouts set are applied.
using System;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.StandIn;
using Android.Widget;

namespace Android.Views
{
    public partial class LayoutInflater : Java.Lang.Object
    {
        private static readonly XNamespace Ns = "http://schemas.android.com/apk/res/android";

        protected LayoutInflater(Context? context) => Context = context;

        public Context? Context { get; }

        public static LayoutInflater From(Context? context) => new(context);

        /// <summary>With a root the view is added to it and the root is returned, as Android does.</summary>
        public View? Inflate(int resource, ViewGroup? root)
        {
            var name = Host.ResourceName("Layout", resource) ?? throw new Content.Res.Resources.NotFoundException($"Resource ID #0x{resource:x}");
            var view = Create(Load("layout", name));
            if (root == null) return view;
            root.AddView(view);
            return root;
        }

        private static XElement Load(string folder, string name) =>
            XDocument.Load(Host.ResourceFile(folder, name) ?? throw new Content.Res.Resources.NotFoundException($"{folder}/{name}.xml")).Root!;

        private View Create(XElement element)
        {
            var tag = element.Name.LocalName;
            // Only tags naming a class in Android.Widget or Android.Views resolve; Android also
            // inflates fully qualified class names given as tags.
            var type = Type.GetType("Android.Widget." + tag) ?? Type.GetType("Android.Views." + tag)!;
            var view = (View)Activator.CreateInstance(type, Context)!;
            Apply(view, element);
            if (view is ViewGroup group)
                foreach (var child in element.Elements()) group.AddView(Create(child));
            return view;
        }

        private static void Apply(View view, XElement e)
        {
            // Only id, visibility gone, background and text are read; Android applies every
            // attribute the view supports.
            if (Attr(e, "id") is { } id) view.Id = Host.ResourceId("Id", Ref(id)!);
            if (Attr(e, "visibility") == "gone") view.Visibility = ViewStates.Gone;
            if (Attr(e, "background") is { } background) view.Background = Drawable(background);
            if (view is TextView text && Attr(e, "text") is { } value)
                text.Text = value.StartsWith("@string/") ? Content.Res.Resources.System.GetString(Host.ResourceId("String", Ref(value)!)) : Host.UnescapeResourceString(value);
        }

        /// <summary>"@drawable/x" whose XML is a &lt;shape&gt; gives a GradientDrawable.</summary>
        private static Drawable? Drawable(string value)
        {
            var shape = Load("drawable", Ref(value)!);
            // A drawable that is not a shape gives no background here, where Android would load it
            // as its own drawable type.
            if (shape.Name.LocalName != "shape") return null;
            var drawable = new GradientDrawable();
            if (Attr(shape.Element("solid"), "color") is { } solid) drawable.SetColor(ParseColor(solid));
            if (Attr(shape.Element("stroke"), "color") is { } stroke)
                drawable.SetStroke(int.Parse(new string(Attr(shape.Element("stroke"), "width")!.TakeWhile(char.IsDigit).ToArray())), ParseColor(stroke));
            return drawable;
        }

        private static string? Attr(XElement? e, string name) => e?.Attribute(Ns + name)?.Value;

        /// <summary>The name part of a reference such as "@+id/x" or "@layout/x".</summary>
        private static string? Ref(string? value) => value?.Substring(value.IndexOf('/') + 1);

        /// <summary>#RRGGBB or #AARRGGBB.</summary>
        private static Color ParseColor(string value) => new(Convert.ToInt32(value.Length == 7 ? "FF" + value[1..] : value[1..], 16));
    }
}
