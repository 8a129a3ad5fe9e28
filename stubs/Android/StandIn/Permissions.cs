// Stand-in host: runtime permissions. Activity.RequestPermissions raises a system prompt that the
// device answers (AnswerPermission); the grants are kept per device in the data folder.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content.PM;

namespace Android.StandIn
{
    /// <summary>A permission prompt on screen, waiting for the user.</summary>
    public sealed class PermissionPrompt(Activity activity, string[] permissions, int requestCode)
    {
        public Activity Activity { get; } = activity;
        public string[] Permissions { get; } = permissions;
        public int RequestCode { get; } = requestCode;
    }

    public static partial class Host
    {
        private static readonly List<PermissionPrompt> Prompts = new();

        public static IReadOnlyList<PermissionPrompt> PendingPermissions => Prompts;

        /// <summary>Each permission asked so far and whether it is granted.</summary>
        public static IReadOnlyDictionary<string, bool> Grants =>
            File.Exists(GrantsFile)
                ? File.ReadAllLines(GrantsFile).Select(l => l.Split('=')).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1] == "granted")
                : new Dictionary<string, bool>();

        public static bool IsGranted(string permission) => Grants.GetValueOrDefault(permission);

        /// <summary>
        /// Answers the oldest prompt that asks for the permission (full name, or the end of it, e.g.
        /// READ_CALENDAR), for all permissions of that prompt as one system dialog does, and calls the
        /// activity's OnRequestPermissionsResult. Without such a prompt, sets the grant as the settings
        /// app would. Returns whether a prompt was answered.
        /// </summary>
        public static bool AnswerPermission(string permission, bool allow)
        {
            var prompt = Prompts.FirstOrDefault(p => p.Permissions.Any(x => x.EndsWith(permission, System.StringComparison.OrdinalIgnoreCase)));
            foreach (var name in prompt?.Permissions ?? [permission.Contains('.') ? permission : "android.permission." + permission]) SetGrant(name, allow);
            if (prompt != null)
            {
                Prompts.Remove(prompt);
                Post(() => prompt.Activity.OnRequestPermissionsResult(prompt.RequestCode, prompt.Permissions, prompt.Permissions.Select(p => IsGranted(p) ? Permission.Granted : Permission.Denied).ToArray()));
            }
            RunUntilIdle();
            return prompt != null;
        }

        internal static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            if (permissions.All(IsGranted))
                Post(() => activity.OnRequestPermissionsResult(requestCode, permissions, permissions.Select(_ => Permission.Granted).ToArray()));
            else Prompts.Add(new PermissionPrompt(activity, permissions, requestCode));
        }

        private static string GrantsFile => Path.Combine(DataDirectory, "permissions.txt");

        private static void SetGrant(string permission, bool granted)
        {
            var grants = new Dictionary<string, bool>(Grants) { [permission] = granted };
            File.WriteAllLines(GrantsFile, grants.Select(g => $"{g.Key}={(g.Value ? "granted" : "denied")}"));
        }
    }
}
