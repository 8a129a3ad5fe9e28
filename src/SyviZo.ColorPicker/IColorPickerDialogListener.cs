/*
 * Binds the Java ColorPickerDialogListener interface to .NET in both directions.
 * IColorPickerDialogListenerInvoker wraps a Java object that implements the interface, so managed
 * calls to OnColorSelected and OnDialogDismissed reach it through JNI; its static n_ handlers let
 * Java call into a managed implementation. IColorPickerDialogListenerImplementor goes the other
 * way: it creates a Java peer and turns each callback into a .NET event carrying
 * ColorSelectedEventArgs or DialogDismissedEventArgs, raised with the sender given at
 * construction. The names and JNI signatures in the Register attributes must match the Java side
 * exactly, or the lookups fail at run time.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace SyviZo.Android.ColorPicker {

// Metadata.xml XPath interface reference: path="/api/package[@name='com.syvizo.android.colorpicker']/interface[@name='ColorPickerDialogListener']"
[Register ("com/syvizo/android/colorpicker/ColorPickerDialogListener", "", "SyviZo.Android.ColorPicker.IColorPickerDialogListenerInvoker")]
public partial interface IColorPickerDialogListener : IJavaObject, IDisposable, IJavaPeerable {
	// Metadata.xml XPath method reference: path="/api/package[@name='com.syvizo.android.colorpicker']/interface[@name='ColorPickerDialogListener']/method[@name='onColorSelected' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='int']]"
	[Register ("onColorSelected", "(II)V", "GetOnColorSelected_IIHandler:SyviZo.Android.ColorPicker.IColorPickerDialogListenerInvoker, SyviZo.ColorPicker")]
	void OnColorSelected (int dialogId, int color);

	// Metadata.xml XPath method reference: path="/api/package[@name='com.syvizo.android.colorpicker']/interface[@name='ColorPickerDialogListener']/method[@name='onDialogDismissed' and count(parameter)=1 and parameter[1][@type='int']]"
	[Register ("onDialogDismissed", "(I)V", "GetOnDialogDismissed_IHandler:SyviZo.Android.ColorPicker.IColorPickerDialogListenerInvoker, SyviZo.ColorPicker")]
	void OnDialogDismissed (int dialogId);
}

[global::Android.Runtime.Register ("com/syvizo/android/colorpicker/ColorPickerDialogListener", DoNotGenerateAcw=true)]
internal partial class IColorPickerDialogListenerInvoker : global::Java.Lang.Object, IColorPickerDialogListener {
	/// <summary>
	/// This JNI member cache for the Java interface is shared by all invokers.
	/// </summary>
	static readonly JniPeerMembers _members = new XAPeerMembers ("com/syvizo/android/colorpicker/ColorPickerDialogListener", typeof (IColorPickerDialogListenerInvoker));

	/// <summary>
	/// This is the interface's own class reference, which Validate uses for the instance check.
	/// </summary>
	static IntPtr java_class_ref {
		get { return _members.JniPeerType.PeerReference.Handle; }
	}

	public override global::Java.Interop.JniPeerMembers JniPeerMembers {
		get { return _members; }
	}

	/// <summary>
	/// The threshold class is the wrapped object's runtime class stored in class_ref, not the
	/// interface.
	/// </summary>
	protected override IntPtr ThresholdClass {
		get { return class_ref; }
	}

	protected override global::System.Type ThresholdType {
		get { return _members.ManagedPeerType; }
	}

	/// <summary>
	/// A global reference to the wrapped object's class, created in the constructor and released in
	/// Dispose; both method ids are looked up on it.
	/// </summary>
	IntPtr class_ref;

	static IntPtr Validate (IntPtr handle)
	{
		// Rejects a handle whose object does not implement the interface before the base
		// constructor takes it over; the message names both the actual class and the expected one.
		if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
			throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
					JNIEnv.GetClassNameFromInstance (handle), "com.syvizo.android.colorpicker.ColorPickerDialogListener"));
		return handle;
	}

	protected override void Dispose (bool disposing)
	{
		// The global reference is deleted once and the field is then zeroed, so a second Dispose
		// does not delete it again.
		if (this.class_ref != IntPtr.Zero)
			JNIEnv.DeleteGlobalRef (this.class_ref);
		this.class_ref = IntPtr.Zero;
		base.Dispose (disposing);
	}

	public IColorPickerDialogListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
	{
		// GetObjectClass returns a local reference, which is valid only in the current JNI frame,
		// so it is promoted to a global one and the local slot is freed right away.
		IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
		this.class_ref = JNIEnv.NewGlobalRef (local_ref);
		JNIEnv.DeleteLocalRef (local_ref);
	}

	/// <summary>
	/// The delegate is built on the first request and then reused for later registrations.
	/// </summary>
	static Delegate? cb_onColorSelected_II;
#pragma warning disable 0169
	static Delegate GetOnColorSelected_IIHandler ()
	{
		if (cb_onColorSelected_II == null)
			cb_onColorSelected_II = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int, int>) n_OnColorSelected_II);
		return cb_onColorSelected_II;
	}

	/// <summary>
	/// Java calls this entry point: it finds the managed object for native__this without taking
	/// ownership of the handle, then forwards both ints.
	/// </summary>
	static void n_OnColorSelected_II (IntPtr jnienv, IntPtr native__this, int dialogId, int color)
	{
		IColorPickerDialogListener __this = global::Java.Lang.Object.GetObject<IColorPickerDialogListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
		__this.OnColorSelected (dialogId, color);
	}
#pragma warning restore 0169

	IntPtr id_onColorSelected_II;
	public unsafe void OnColorSelected (int dialogId, int color)
	{
		// The method id is looked up on the first call and reused; "(II)V" means two ints in and
		// void back.
		if (id_onColorSelected_II == IntPtr.Zero)
			id_onColorSelected_II = JNIEnv.GetMethodID (class_ref, "onColorSelected", "(II)V");
		// The arguments go into a stack array in Java parameter order: dialogId first, then color.
		JValue* __args = stackalloc JValue [2];
		__args [0] = new JValue (dialogId);
		__args [1] = new JValue (color);
		JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onColorSelected_II, __args);
	}

	static Delegate? cb_onDialogDismissed_I;
#pragma warning disable 0169
	static Delegate GetOnDialogDismissed_IHandler ()
	{
		if (cb_onDialogDismissed_I == null)
			cb_onDialogDismissed_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_OnDialogDismissed_I);
		return cb_onDialogDismissed_I;
	}

	/// <summary>
	/// Java calls this for a dismissal and forwards the dialog id to the managed object in the same
	/// way as n_OnColorSelected_II.
	/// </summary>
	static void n_OnDialogDismissed_I (IntPtr jnienv, IntPtr native__this, int dialogId)
	{
		IColorPickerDialogListener __this = global::Java.Lang.Object.GetObject<IColorPickerDialogListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
		__this.OnDialogDismissed (dialogId);
	}
#pragma warning restore 0169

	IntPtr id_onDialogDismissed_I;
	public unsafe void OnDialogDismissed (int dialogId)
	{
		// "(I)V" is one int in and void back; the id is cached after the first lookup.
		if (id_onDialogDismissed_I == IntPtr.Zero)
			id_onDialogDismissed_I = JNIEnv.GetMethodID (class_ref, "onDialogDismissed", "(I)V");
		JValue* __args = stackalloc JValue [1];
		__args [0] = new JValue (dialogId);
		JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onDialogDismissed_I, __args);
	}
}

/// <summary>
/// Carries the id of the dialog and the selected color as an ARGB int.
/// </summary>
public partial class ColorSelectedEventArgs : global::System.EventArgs {
	public ColorSelectedEventArgs (int dialogId, int color)
	{
		this.dialogId = dialogId;
		this.color = color;
	}

	int dialogId;
	public int DialogId {
		get { return dialogId; }
	}

	int color;
	public int Color {
		get { return color; }
	}
}

/// <summary>
/// Carries the id of the dialog that was dismissed.
/// </summary>
public partial class DialogDismissedEventArgs : global::System.EventArgs {
	public DialogDismissedEventArgs (int dialogId)
	{
		this.dialogId = dialogId;
	}

	int dialogId;
	public int DialogId {
		get { return dialogId; }
	}
}

[global::Android.Runtime.Register ("mono/com/syvizo/android/colorpicker/ColorPickerDialogListenerImplementor")]
internal sealed partial class IColorPickerDialogListenerImplementor : global::Java.Lang.Object, IColorPickerDialogListener {
	/// <summary>
	/// Each event is raised with this object as its sender, so handlers see the object that
	/// subscribed rather than the implementor.
	/// </summary>
	object sender;

	/// <summary>
	/// The Java object is created first, and its construction is finished once this managed object
	/// holds its handle; only then is sender stored.
	/// </summary>
	public IColorPickerDialogListenerImplementor (object sender)
		: base (
			global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/com/syvizo/android/colorpicker/ColorPickerDialogListenerImplementor", "()V"),
			JniHandleOwnership.TransferLocalRef)
	{
		global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
		this.sender = sender;
	}

#pragma warning disable 0649
	/// <summary>
	/// This stays null until something subscribes, and OnColorSelected does nothing while it is
	/// null.
	/// </summary>
	public EventHandler<ColorSelectedEventArgs>? OnColorSelectedHandler;
#pragma warning restore 0649

	public void OnColorSelected (int dialogId, int color)
	{
		// The handler is copied to a local first, so an unsubscription between the null check and
		// the call cannot null it.
		var __h = OnColorSelectedHandler;
		if (__h != null)
			__h (sender, new ColorSelectedEventArgs (dialogId, color));
	}

#pragma warning disable 0649
	public EventHandler<DialogDismissedEventArgs>? OnDialogDismissedHandler;
#pragma warning restore 0649

	public void OnDialogDismissed (int dialogId)
	{
		var __h = OnDialogDismissedHandler;
		if (__h != null)
			__h (sender, new DialogDismissedEventArgs (dialogId));
	}

	/// <summary>
	/// Returns true once neither handler is set.
	/// </summary>
	internal static bool __IsEmpty (IColorPickerDialogListenerImplementor value)
	{
		return value.OnColorSelectedHandler == null && value.OnDialogDismissedHandler == null;
	}
}
}
