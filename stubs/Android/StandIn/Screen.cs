// Stand-in host: what the device sees and does on screen: prints views and dialogs, finds a view by its id name,
// taps adapter items and answers dialogs; holds the showing dialogs and the toasts shown.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;

namespace Android.StandIn
{
    public static partial class Host
    {
        /// <summary>The dialogs showing, the top one last (lock it while using).</summary>
        public static List<Dialog> Dialogs { get; } = new();

        /// <summary>The text of every toast shown; the device prints and clears it (lock it while using).</summary>
        public static List<string> Toasts { get; } = new();
    }

    public static class Screen
    {
        /// <summary>One line per view, indented by depth: id name, class, "text" and flags; a gone view's children are left out.</summary>
        public static string Dump(View root)
        {
            var text = new StringBuilder();
            Dump(root, 0, "", text);
            return text.ToString();
        }

        public static string Dump(Dialog dialog)
        {
            if (dialog is not AlertDialog d) return dialog.GetType().Name + "\n";
            var text = new StringBuilder($"dialog{Quote(d.Title)}{(d.Cancelable ? "" : " not-cancelable")}\n");
            if (d.Message != null) text.Append($"  message{Quote(d.Message)}\n");
            for (var i = 0; i < (d.Items?.Length ?? 0); i++)
                text.Append($"  {(d.CheckedItems != null ? d.CheckedItems[i] ? "[x]" : "[ ]" : i == d.CheckedItem ? "(o)" : "( )")} {i}{Quote(d.Items![i])}\n");
            if (d.ContentView != null) Dump(d.ContentView, 1, "", text);
            foreach (var (which, button) in d.Buttons.Reverse())
                text.Append($"  button {(which == IDialogInterface.ButtonPositive ? "positive" : which == IDialogInterface.ButtonNegative ? "negative" : "neutral")}{Quote(button.Text)}\n");
            return text.ToString();
        }

        /// <summary>The view with that id name (Resource.Id field name) in the tree, or null.</summary>
        public static View? Find(View root, string idName) => Host.ResourceId("Id", idName) is var id and not 0 ? root.FindViewById(id) : null;

        /// <summary>A touch on item N: ignored when the list is disabled or hidden or the adapter disables the item.</summary>
        public static bool TapItem(AbsListView list, int position)
        {
            if (!list.Enabled || !list.IsShown || list.Adapter is not { } adapter || position < 0 || position >= adapter.Count || !adapter.IsEnabled(position)) return false;
            return list.PerformItemClick(list.GetChildAt(position), position, adapter.GetItemId(position));
        }

        /// <summary>Chooses item N: a single-choice list marks it, a multi-choice list toggles it; the item handler is raised.</summary>
        public static bool Choose(AlertDialog dialog, int item)
        {
            if (item < 0 || item >= (dialog.Items?.Length ?? 0)) return false;
            if (dialog.CheckedItems != null)
            {
                dialog.CheckedItems[item] = !dialog.CheckedItems[item];
                dialog.MultiChoiceHandler?.Invoke(dialog, new DialogMultiChoiceClickEventArgs(item, dialog.CheckedItems[item]));
            }
            else
            {
                dialog.CheckedItem = item;
                dialog.ItemHandler?.Invoke(dialog, new DialogClickEventArgs(item));
            }
            return true;
        }

        /// <summary>Presses a button (IDialogInterface.ButtonPositive/Negative/Neutral): raises its handler, then dismisses.</summary>
        public static bool Press(AlertDialog dialog, int which)
        {
            if (!dialog.Buttons.TryGetValue(which, out var button)) return false;
            button.Handler?.Invoke(dialog, new DialogClickEventArgs(which));
            dialog.Dismiss();
            return true;
        }

        private static void Dump(View view, int depth, string prefix, StringBuilder text)
        {
            var name = view.Id != View.NoId ? Host.ResourceName("Id", view.Id) : null;
            text.Append(new string(' ', depth * 2)).Append(prefix).Append(name != null ? name + " " : "").Append(view.GetType().Name);
            if (view is TextView textView) text.Append(Quote(textView.Text));
            if (view.Visibility == ViewStates.Gone) text.Append(" gone");
            if (!view.Enabled) text.Append(" disabled");
            if (view is CompoundButton box) text.Append(box.Checked ? " checked" : " unchecked");
            if (view is ProgressBar bar) text.Append($" progress={bar.Progress}/{bar.Max}{(bar.Min != 0 ? $" min={bar.Min}" : "")}");
            if (view.Background is { } background) text.Append(" bg=").Append(background is ColorDrawable ? background.Describe() : $"({background.Describe()})");
            if (view is TextView { TextColor: { } color }) text.Append($" textColor=#{color:X8}");
            if (view is ImageView { ImageResource: not 0 } image) text.Append(" src=").Append(Host.ResourceName("Drawable", image.ImageResource) ?? image.ImageResource.ToString());
            if (view is ImageView { ImageBitmap: { } bitmap }) text.Append($" bitmap={bitmap.Width}x{bitmap.Height} {string.Join("; ", bitmap.DrawCalls)}".TrimEnd());
            text.Append('\n');
            if (view is not ViewGroup group || view.Visibility == ViewStates.Gone) return;
            for (var i = 0; i < group.ChildCount; i++)
                Dump(group.GetChildAt(i)!, depth + 1, view is AdapterView ? $"[{i}] " : "", text);
        }

        private static string Quote(string? text) => string.IsNullOrEmpty(text) ? "" : $" \"{text.Replace("\n", "\\n")}\"";
    }
}
