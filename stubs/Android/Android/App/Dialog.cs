// Stand-in for Android.App.Dialog, AlertDialog and AlertDialog.Builder (Mono.Android): a showing dialog is kept
// in Host.Dialogs; the device answers it through Android.StandIn.Screen.Choose/Press.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.StandIn;
using Android.Views;

namespace Android.App
{
    public partial class Dialog : Java.Lang.Object
    {
        /// <summary>
        /// The context is ignored in this stub, while Android's Dialog builds its window and theme
        /// from it.
        /// </summary>
        public Dialog(Context context) { }

        public virtual void Show()
        {
            lock (Host.Dialogs)
                if (!Host.Dialogs.Contains(this)) Host.Dialogs.Add(this);
        }

        public virtual void Dismiss()
        {
            lock (Host.Dialogs) Host.Dialogs.Remove(this);
        }
    }

    public partial class AlertDialog : Dialog
    {
        internal string? Title, Message;
        internal bool Cancelable = true;
        internal string[]? Items;
        internal bool[]? CheckedItems;
        internal int CheckedItem = -1;
        internal EventHandler<DialogClickEventArgs>? ItemHandler;
        internal EventHandler<DialogMultiChoiceClickEventArgs>? MultiChoiceHandler;
        internal readonly SortedDictionary<int, (string Text, EventHandler<DialogClickEventArgs>? Handler)> Buttons = new(); // neutral, negative, positive
        public View? ContentView;

        protected AlertDialog(Context context) : base(context) { }

        public partial class Builder : Java.Lang.Object
        {
            private readonly AlertDialog _dialog;

            public Builder(Context context) => _dialog = new AlertDialog(context);

            /// <summary>
            /// Looks every id up in Resources.System whatever context the builder got, unlike
            /// Android, which resolves it through the builder's context and so finds the app's own
            /// strings.
            /// </summary>
            private static string Text(int resId) => Content.Res.Resources.System.GetString(resId);

            public virtual Builder? SetTitle(int titleId) => SetTitle(Text(titleId));

            public virtual Builder? SetTitle(string? title) { _dialog.Title = title; return this; }

            public virtual Builder? SetMessage(int messageId) { _dialog.Message = Text(messageId); return this; }

            public virtual Builder? SetCancelable(bool cancelable) { _dialog.Cancelable = cancelable; return this; }

            public virtual Builder? SetView(View? view) { _dialog.ContentView = view; return this; }

            public virtual Builder? SetSingleChoiceItems(string[]? items, int checkedItem, EventHandler<DialogClickEventArgs>? handler)
            {
                (_dialog.Items, _dialog.CheckedItem, _dialog.ItemHandler) = (items, checkedItem, handler);
                return this;
            }

            public virtual Builder? SetMultiChoiceItems(string[]? items, bool[]? checkedItems, EventHandler<DialogMultiChoiceClickEventArgs>? handler)
            {
                (_dialog.Items, _dialog.CheckedItems, _dialog.MultiChoiceHandler) = (items, checkedItems ?? new bool[items?.Length ?? 0], handler);
                return this;
            }

            public virtual Builder? SetPositiveButton(int textId, EventHandler<DialogClickEventArgs>? handler) => SetButton(IDialogInterface.ButtonPositive, Text(textId), handler);

            public virtual Builder? SetPositiveButton(string? text, EventHandler<DialogClickEventArgs>? handler) => SetButton(IDialogInterface.ButtonPositive, text, handler);

            public virtual Builder? SetNegativeButton(int textId, EventHandler<DialogClickEventArgs>? handler) => SetButton(IDialogInterface.ButtonNegative, Text(textId), handler);

            public virtual Builder? SetNegativeButton(string? text, EventHandler<DialogClickEventArgs>? handler) => SetButton(IDialogInterface.ButtonNegative, text, handler);

            public virtual Builder? SetNeutralButton(int textId, EventHandler<DialogClickEventArgs>? handler) => SetButton(IDialogInterface.ButtonNeutral, Text(textId), handler);

            private Builder SetButton(int which, string? text, EventHandler<DialogClickEventArgs>? handler)
            {
                _dialog.Buttons[which] = (text ?? "", handler);
                return this;
            }

            /// <summary>
            /// Returns the one dialog this builder fills, so repeated Create or Show calls give the
            /// same object, unlike Android, where each call builds a new AlertDialog.
            /// </summary>
            public virtual AlertDialog? Create() => _dialog;

            public virtual AlertDialog? Show()
            {
                _dialog.Show();
                return _dialog;
            }
        }
    }
}
