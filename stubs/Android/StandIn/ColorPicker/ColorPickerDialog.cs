// Stand-in for the Java colour-picker library behind the colour-picker binding: com.syvizo.android.colorpicker.ColorPickerDialog
// and its Builder (the members the app calls), reached through the stand-in JNI runtime by the binding's member ids.
// Shown, the dialog offers the colour as hex in a text field (id color_picker_hex, the library's id merged into the
// app's ids) and the presets as a choice list; "Select" reports the typed or chosen colour to the listener, and any
// button reports the dismissal.
using System;
using System.Globalization;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Widget;

namespace Android.StandIn.ColorPicker
{
    [JavaClass("com/syvizo/android/colorpicker/ColorPickerDialog")]
    public partial class ColorPickerDialog : IJavaDialogFragment
    {
        private const int TYPE_CUSTOM = 0, TYPE_PRESETS = 1;

        /// <summary>The Material Design palette's 500 shades.</summary>
        public static readonly int[] MATERIAL_COLORS = new uint[]
        {
            0xFFF44336, 0xFFE91E63, 0xFF9C27B0, 0xFF673AB7, 0xFF3F51B5, 0xFF2196F3, 0xFF03A9F4, 0xFF00BCD4, 0xFF009688, 0xFF4CAF50,
            0xFF8BC34A, 0xFFCDDC39, 0xFFFFEB3B, 0xFFFFC107, 0xFFFF9800, 0xFFFF5722, 0xFF795548, 0xFF607D8B, 0xFF9E9E9E,
        }.Select(c => unchecked((int)c)).ToArray();

        private int _color = unchecked((int)0xFF000000), _dialogType = TYPE_PRESETS;
        private int[] _presets = MATERIAL_COLORS;
        private bool _showAlphaSlider, _allowCustom = true;
        private object? _listener;

        public static Builder newBuilder() => new();

        public void setColorPickerDialogListener(object? listener) => _listener = listener;

        public Dialog onCreateDialog(Context context)
        {
            var hex = new EditText(context) { Id = Host.ResourceId("Id", "color_picker_hex"), Text = Hex(_color) };
            var builder = new AlertDialog.Builder(context);
            builder.SetTitle("Select a color");
            builder.SetSingleChoiceItems(_presets.Select(Hex).ToArray(), Array.IndexOf(_presets, _color), (_, e) => hex.Text = Hex(_presets[e.Which]));
            if (_allowCustom || _dialogType == TYPE_CUSTOM)
                builder.SetView(hex);
            EventHandler<DialogClickEventArgs> select = (_, _) =>
            {
                if (_listener != null && TryParse(hex.Text, out var color))
                    Jvm.Call(_listener, "onColorSelected", "(II)V", 0, _showAlphaSlider ? color : color | unchecked((int)0xFF000000));
                Dismissed();
            };
            builder.SetPositiveButton("Select", select);
            builder.SetNegativeButton("Cancel", (_, _) => Dismissed());
            return builder.Create()!;
        }

        private void Dismissed()
        {
            if (_listener != null) Jvm.Call(_listener, "onDialogDismissed", "(I)V", 0);
        }

        /// <summary>#AARRGGBB with the alpha slider, #RRGGBB without.</summary>
        private string Hex(int color) => _showAlphaSlider ? $"#{color:X8}" : $"#{color & 0xFFFFFF:X6}";

        /// <summary>Reads #RRGGBB (opaque) or #AARRGGBB, the # optional.</summary>
        private static bool TryParse(string? text, out int color)
        {
            var digits = text?.Trim().TrimStart('#') ?? "";
            return int.TryParse(digits.Length == 6 ? "FF" + digits : digits.Length == 8 ? digits : "", NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out color);
        }

        [JavaClass("com/syvizo/android/colorpicker/ColorPickerDialog$Builder")]
        public sealed partial class Builder
        {
            private readonly ColorPickerDialog _values = new();

            public Builder setColor(int color) { _values._color = color; return this; }

            public Builder setDialogType(int dialogType) { _values._dialogType = dialogType; return this; }

            public Builder setPresets(int[] presets) { _values._presets = presets; return this; }

            public Builder setShowAlphaSlider(bool showAlphaSlider) { _values._showAlphaSlider = showAlphaSlider; return this; }

            public Builder setAllowCustom(bool allowCustom) { _values._allowCustom = allowCustom; return this; }

            /// <summary>A new dialog carrying the values set so far.</summary>
            public ColorPickerDialog create() => (ColorPickerDialog)_values.MemberwiseClone();
        }
    }
}
