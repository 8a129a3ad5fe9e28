// Stand-in for Android.OS.Bundle and IParcelable (Mono.Android): a map of typed values.
using System.Collections.Generic;

namespace Android.OS
{
    /// <summary>Marks values that can travel in an Intent or Bundle.</summary>
    public partial interface IParcelable
    {
    }

    public sealed partial class Bundle : Java.Lang.Object
    {
        internal readonly Dictionary<string, object?> Map;

        public Bundle() => Map = new();

        public Bundle(Bundle? b) => Map = b == null ? new() : new(b.Map);

        public void PutString(string? key, string? value) => Map[key!] = value;

        public string? GetString(string? key) => Map.GetValueOrDefault(key!) as string;

        /// <summary>0 when the key is missing or holds another type, as on Android.</summary>
        public int GetInt(string? key) => Map.GetValueOrDefault(key!) is int v ? v : 0;

        public int[]? GetIntArray(string? key) => Map.GetValueOrDefault(key!) as int[];
    }
}
