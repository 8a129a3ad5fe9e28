using System;
using Android.Runtime;
using Java.Interop;

namespace SyviZo.Android.ColorPicker {

// Metadata.xml XPath class reference: path="/api/package[@name='com.syvizo.android.colorpicker']/class[@name='ColorPickerView']"
// Only the nested listener interface is bound here; ColorPickerDialog implements it.
[global::Android.Runtime.Register ("com/syvizo/android/colorpicker/ColorPickerView", DoNotGenerateAcw=true)]
public partial class ColorPickerView : global::Java.Lang.Object {

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.syvizo.android.colorpicker']/class[@name='ColorPickerView']/interface[@name='ColorPickerView.OnColorChangedListener']"
	[Register ("com/syvizo/android/colorpicker/ColorPickerView$OnColorChangedListener", "", "SyviZo.Android.ColorPicker.ColorPickerView/IOnColorChangedListenerInvoker")]
	public partial interface IOnColorChangedListener : IJavaObject, IDisposable, IJavaPeerable {
		// Metadata.xml XPath method reference: path="/api/package[@name='com.syvizo.android.colorpicker']/class[@name='ColorPickerView']/interface[@name='ColorPickerView.OnColorChangedListener']/method[@name='onColorChanged' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("onColorChanged", "(I)V", "GetOnColorChanged_IHandler:SyviZo.Android.ColorPicker.ColorPickerView/IOnColorChangedListenerInvoker, SyviZo.ColorPicker")]
		void OnColorChanged (int newColor);
	}
}
}
