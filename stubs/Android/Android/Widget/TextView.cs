// Stand-in for Android.Widget.TextView, EditText, Button, CompoundButton and CheckBox (Mono.Android).
using System;
using Android.Content;
using Android.Graphics;
using Android.Views;

namespace Android.Widget
{
    public partial class TextView : View
    {
        internal int? TextColor;

        public TextView(Context? context) : base(context) { }

        /// <summary>
        /// A plain property: setting it raises no text-watcher callbacks, which Android's TextView
        /// raises on each change.
        /// </summary>
        public string? Text { get; set; } = "";

        public void SetTextColor(Color color) => TextColor = color;
    }

    public partial class EditText : TextView
    {
        public EditText(Context? context) : base(context) { }
    }

    public partial class Button : TextView
    {
        public Button(Context? context) : base(context) { }
    }

    public abstract partial class CompoundButton : Button
    {
        private bool _checked;

        protected CompoundButton(Context? context) : base(context) { }

        /// <summary>Setting a different value raises CheckedChange, also when set by code.</summary>
        public virtual bool Checked
        {
            get => _checked;
            set
            {
                if (_checked == value) return;
                _checked = value;
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
            }
        }

        public event EventHandler<CheckedChangeEventArgs>? CheckedChange;

        /// <summary>A tap toggles the box first, then raises Click.</summary>
        public override bool PerformClick()
        {
            if (!Enabled || !IsShown) return false;
            Checked = !Checked;
            return base.PerformClick();
        }

        public partial class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked) => IsChecked = isChecked;

            public bool IsChecked { get; }
        }
    }

    public partial class CheckBox : CompoundButton
    {
        public CheckBox(Context? context) : base(context) { }
    }
}
