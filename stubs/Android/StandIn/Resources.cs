// Stand-in host: the app's resources, as the packaged app would carry them: id <-> name from the app's generated
// Resource class (found by reflection) and the XML under Resources/ next to the build output.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Android.StandIn
{
    public static partial class Host
    {
        private static readonly object ResourceLock = new();
        private static Dictionary<string, Dictionary<string, int>>? _resourceIds;

        /// <summary>The folder holding the app's layout/, values/ and drawable/ folders.</summary>
        public static string ResourcesDirectory { get; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>Maps a resource name to its id, per kind ("Id", "Layout", "String", "Plurals", "Drawable"...); 0 when unknown.</summary>
        public static int ResourceId(string kind, string name) =>
            ResourceIds().TryGetValue(kind, out var ids) && ids.TryGetValue(name, out var id) ? id : 0;

        /// <summary>Maps an id back to its name within a kind; null when unknown.</summary>
        public static string? ResourceName(string kind, int id) =>
            ResourceIds().TryGetValue(kind, out var ids) ? ids.FirstOrDefault(p => p.Value == id).Key : null;

        /// <summary>The XML files of Resources/folder (none when it is missing).</summary>
        internal static IEnumerable<string> ResourceFiles(string folder)
        {
            var dir = Path.Combine(ResourcesDirectory, folder);
            return Directory.Exists(dir) ? Directory.EnumerateFiles(dir, "*.xml") : [];
        }

        /// <summary>The XML file Resources/folder/name.xml; names compare ignoring case, as aapt lower-cases file names.</summary>
        internal static string? ResourceFile(string folder, string name) =>
            ResourceFiles(folder).FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase));

        /// <summary>Resolves escapes and quotes in a resource string as aapt does.</summary>
        internal static string UnescapeResourceString(string raw)
        {
            var text = new StringBuilder();
            var quoted = false;
            for (var i = 0; i < raw.Length; i++)
            {
                var c = raw[i];
                if (c == '\\' && i + 1 < raw.Length)
                {
                    c = raw[++i];
                    if (c == 'u' && i + 4 < raw.Length) { text.Append((char)Convert.ToInt32(raw.Substring(i + 1, 4), 16)); i += 4; }
                    else text.Append(c switch { 'n' => '\n', 't' => '\t', _ => c });
                }
                else if (c == '"') quoted = !quoted;
                else if (!quoted && char.IsWhiteSpace(c)) { if (text.Length == 0 || text[^1] != ' ') text.Append(' '); }
                else text.Append(c);
            }
            return quoted ? text.ToString() : text.ToString().Trim(' ');
        }

        private static Dictionary<string, Dictionary<string, int>> ResourceIds()
        {
            lock (ResourceLock)
            {
                if (_resourceIds != null) return _resourceIds;
                var map = new Dictionary<string, Dictionary<string, int>>();
                var classes = LoadedTypes().Where(t => t.Name == "Resource" && t.GetNestedType("Layout") != null);
                foreach (var kind in classes.SelectMany(t => t.GetNestedTypes()))
                {
                    if (!map.TryGetValue(kind.Name, out var ids)) map[kind.Name] = ids = new();
                    foreach (var field in kind.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.IsLiteral && f.FieldType == typeof(int)))
                        ids.TryAdd(field.Name, (int)field.GetRawConstantValue()!);
                }
                return map.Count > 0 ? _resourceIds = map : map;
            }
        }
    }
}
