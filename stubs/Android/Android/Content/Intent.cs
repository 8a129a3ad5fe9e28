// Stand-in for Android.Content.Intent (Mono.Android): action, component, data, flags and extras
// (kept in a Bundle), with the real action constant values.
using System;
using System.Linq;
using System.Text;
using Android.OS;

namespace Android.Content
{
    public enum IntentUriType
    {
        AndroidAppScheme = 2,
    }

    [Flags]
    public enum ActivityFlags
    {
        ClearTask = 0x8000,
        NewTask = 0x10000000,
    }

    public partial class Intent : Java.Lang.Object
    {
        public const string ActionBootCompleted = "android.intent.action.BOOT_COMPLETED";
        public const string ActionDateChanged = "android.intent.action.DATE_CHANGED";
        public const string ActionMyPackageReplaced = "android.intent.action.MY_PACKAGE_REPLACED";
        public const string ActionPackageChanged = "android.intent.action.PACKAGE_CHANGED";
        public const string ActionPackageReplaced = "android.intent.action.PACKAGE_REPLACED";
        public const string ActionPackageRestarted = "android.intent.action.PACKAGE_RESTARTED";
        public const string ActionProviderChanged = "android.intent.action.PROVIDER_CHANGED";
        public const string ActionTimeChanged = "android.intent.action.TIME_SET";
        public const string ActionView = "android.intent.action.VIEW";

        private Bundle? _extras;

        public Intent() { }

        public Intent(string? action) => Action = action;

        public Intent(Context packageContext, Type type) => Component = new ComponentName(packageContext, Java.Lang.Class.FromType(type));

        public Intent(Intent o)
        {
            Action = o.Action;
            Component = o.Component;
            Data = o.Data;
            Package = o.Package;
            Flags = o.Flags;
            ReplaceExtras(o);
        }

        public string? Action { get; private set; }

        public ComponentName? Component { get; private set; }

        public Net.Uri? Data { get; private set; }

        public string? DataString => Data?.ToString();

        public string? Package { get; private set; }

        public ActivityFlags Flags { get; private set; }

        /// <summary>A copy of the extras, as on Android.</summary>
        public Bundle? Extras => _extras == null ? null : new Bundle(_extras);

        public Intent SetAction(string? action) { Action = action; return this; }

        public Intent SetData(Net.Uri? data) { Data = data; return this; }

        public Intent SetPackage(string? packageName) { Package = packageName; return this; }

        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }

        public Intent PutExtra(string name, int value) => Put(name, value);
        public Intent PutExtra(string name, long value) => Put(name, value);
        public Intent PutExtra(string name, string? value) => Put(name, value);
        public Intent PutExtra(string name, int[]? value) => Put(name, value);
        public Intent PutExtra(string name, IParcelable? value) => Put(name, value);

        public Intent ReplaceExtras(Intent src)
        {
            _extras = src.Extras;
            return this;
        }

        public Intent PutExtras(Bundle extras)
        {
            foreach (var (key, value) in extras.Map) Put(key, value);
            return this;
        }

        public int GetIntExtra(string name, int defaultValue) => Get(name) is int v ? v : defaultValue;

        public long GetLongExtra(string name, long defaultValue) => Get(name) is long v ? v : defaultValue;

        public string? GetStringExtra(string name) => Get(name) as string;

        public int[]? GetIntArrayExtra(string name) => Get(name) as int[];

        public IParcelable? GetParcelableExtra(string name) => Get(name) as IParcelable;

        public Java.Lang.Object? GetParcelableExtra(string name, Java.Lang.Class clazz) =>
            Get(name) is Java.Lang.Object v && clazz.Type.IsInstanceOfType(v) ? v : null;

        /// <summary>Intent.fillIn with no flags (for PendingIntent.Send): the other's action, data and package where this has none, its extras over these.</summary>
        internal void FillIn(Intent other)
        {
            Action ??= other.Action;
            Data ??= other.Data;
            Package ??= other.Package;
            if (other._extras != null) PutExtras(other._extras);
        }

        /// <summary>The android-app: form: android-app://package#Intent;action=..;component=..;l.key=..;end.</summary>
        public string ToUri(IntentUriType flags)
        {
            if (Package == null) throw new ArgumentException("Intent must include an explicit package name to build an android-app: Uri");
            // Android's android-app form also puts the data's scheme, host and path after the
            // package, but this stub leaves the data out of the URI.
            var uri = new StringBuilder($"android-app://{Package}#Intent;");
            if (Action != null) uri.Append($"action={Uri.EscapeDataString(Action)};");
            // Android writes the component in its short form, with the class as .Name when it
            // starts with the package, and encoded; this stub writes the full package/class
            // unescaped.
            if (Component != null) uri.Append($"component={Component.PackageName}/{Component.ClassName};");
            foreach (var (key, value) in _extras?.Map.Select(p => (p.Key, p.Value)) ?? [])
            {
                // Extras of other types are skipped. Android also writes byte, char, short, float
                // and double extras; this stub writes only string, int, long and bool.
                var prefix = value switch { string => "S", int => "i", long => "l", bool => "B", _ => null };
                if (prefix != null) uri.Append($"{prefix}.{Uri.EscapeDataString(key)}={Uri.EscapeDataString(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture)!)};");
            }
            return uri.Append("end").ToString();
        }

        public override string ToString() =>
            $"Intent {{ {(Action == null ? "" : "act=" + Action + " ")}{(Data == null ? "" : "dat=" + Data + " ")}{(Component == null ? "" : "cmp=" + Component.PackageName + "/" + Component.ClassName + " ")}{(_extras == null ? "" : "(has extras) ")}}}";

        private Intent Put(string name, object? value)
        {
            (_extras ??= new Bundle()).Map[name] = value;
            return this;
        }

        private object? Get(string name) => _extras != null && _extras.Map.TryGetValue(name, out var v) ? v : null;
    }
}
