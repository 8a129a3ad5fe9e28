// Stand-in for the Java colour-picker library behind the colour-picker binding: com.syvizo.android.colorpicker.ColorPreference,
// a preference that keeps its presets, persists the selected colour under its key, and on a tap tells its
// show-dialog listener or shows the colour picker on its activity.
namespace Android.StandIn.ColorPicker
{
    [JavaClass("com/syvizo/android/colorpicker/ColorPreference")]
    public partial class ColorPreference : JavaPreference
    {
        private int _color = unchecked((int)0xFF000000);
        private int[] _presets = ColorPickerDialog.MATERIAL_COLORS;
        private object? _onShowDialogListener;

        public ColorPreference(object? context, object? attrs) : base(context) { }

        public ColorPreference(object? context, object? attrs, int defStyle) : this(context, attrs) { }

        public string getFragmentTag() => "color_" + getKey();

        public int[] getPresets() => _presets;

        public void setPresets(int[] presets) => _presets = presets;

        public void setOnShowDialogListener(object? listener) => _onShowDialogListener = listener;

        public void saveValue(int color)
        {
            _color = color;
            persistInt(color);
        }

        public void onColorSelected(int dialogId, int color) => saveValue(color);

        public void onDialogDismissed(int dialogId) { }

        public override void onClick()
        {
            _color = getPersistedInt(_color);
            if (_onShowDialogListener != null)
            {
                Jvm.Call(_onShowDialogListener, "onShowColorPickerDialog", "(Ljava/lang/String;I)V", null, _color);
                return;
            }
            var dialog = ColorPickerDialog.newBuilder().setPresets(_presets).setColor(_color).create();
            dialog.setColorPickerDialogListener(this);
            var activity = (AndroidX.Fragment.App.FragmentActivity)Jvm.PeerOf(getContext())!;
            ((AndroidX.Fragment.App.DialogFragment)Jvm.PeerOf(dialog)!).Show(activity.SupportFragmentManager, getFragmentTag());
        }
    }
}
