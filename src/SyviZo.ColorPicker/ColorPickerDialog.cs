/*
 * Exposes a Java color-picker dialog fragment to C#. Each managed call is forwarded over JNI to
 * the Java method named by the signature in its __id constant, and Java callbacks are routed back
 * into the managed virtual methods. The static _members table resolves classes, methods and
 * fields. Java-to-managed calls enter through static n_* methods, whose delegates are created
 * lazily by the Get*Handler methods named in the Register attributes. Builder wraps the Java
 * builder: each setter returns a builder, and Create or Show ends the chain. The ColorSelected and
 * DialogDismissed events share one listener implementor, which is held weakly and installed
 * through SetColorPickerDialogListener.
 */
using System;
using Android.Runtime;
using Android;
using Android.Graphics;
using Android.Content.Res;
using Java.Interop;
using Java.Util;
using SyviZo.Android.ColorPicker;
using AndroidX.Fragment.App;
using Android.App;
using Android.Text;
using System.Collections.Generic;

namespace SyviZo.Android.ColorPicker {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.syvizo.android.colorpicker']/class[@name='ColorPickerDialog']"
	[global::Android.Runtime.Register("com/syvizo/android/colorpicker/ColorPickerDialog", DoNotGenerateAcw = true)]
	public class ColorPickerDialog : global::AndroidX.Fragment.App.DialogFragment, global::Android.Text.ITextWatcher, ColorPickerView.IOnColorChangedListener
	{

		/// <summary>
		/// Peer-member table keyed to the Java class name. Every method, field and class lookup in
		/// this type goes through it, and it also records the managed type, so the runtime can tell
		/// this exact type from a managed subclass.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/syvizo/android/colorpicker/ColorPickerDialog", typeof (ColorPickerDialog));

		/// <summary>
		/// Raw JNI handle of this Java class. The `new` hides the base fragment's class_ref, so
		/// code in this type resolves to this class rather than to DialogFragment.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Handed to the Java.Interop runtime so that member lookups made for this instance use
		/// this class's table rather than the base fragment's.
		/// </summary>
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Together with ThresholdType, this tells the runtime whether an instance is exactly this
		/// type or a managed subclass, which decides between virtual and non-virtual Java dispatch
		/// in the Invoke*Method calls below.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Used by the runtime to wrap a Java object that already exists. The transfer argument
		/// says whether this wrapper takes over the given reference or only borrows it.
		/// </summary>
		protected ColorPickerDialog (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.syvizo.android.colorpicker']/class[@name='ColorPickerDialog']/method[@name='newBuilder' and count(parameter)=0]"
		[Register ("newBuilder", "()Lcom/syvizo/android/colorpicker/ColorPickerDialog$Builder;", "")]
		public static unsafe ColorPickerDialog.Builder NewBuilder ()
		{
			// Static Java factory with no arguments, so null is passed for the argument array.
			const string __id = "newBuilder.()Lcom/syvizo/android/colorpicker/ColorPickerDialog$Builder;";
			try {
				global::Java.Interop.JniObjectReference __o = _members.StaticMethods.InvokeObjectMethod (__id, null);
				// TransferLocalRef hands the returned local reference to the Builder wrapper,
				// which then owns it, so it is not deleted here.
				return global::Java.Lang.Object.GetObject<global::SyviZo.Android.ColorPicker.ColorPickerDialog.Builder> (__o.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.syvizo.android.colorpicker']/class[@name='ColorPickerDialog']/field[@name='TYPE_CUSTOM']"
		[Register ("TYPE_CUSTOM")]
		public const int TypeCustom = (int) 0;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.syvizo.android.colorpicker']/class[@name='ColorPickerDialog']/field[@name='TYPE_PRESETS']"
		[Register ("TYPE_PRESETS")]
		public const int TypePresets = (int) 1;
		// Metadata.xml XPath field reference: path="/api/package[@name='com.syvizo.android.colorpicker']/class[@name='ColorPickerDialog']/field[@name='MATERIAL_COLORS']"
		[Register ("MATERIAL_COLORS")]
		public static global::System.Collections.Generic.IList<int> MaterialColors {
			// Each read fetches the Java static field again through its JNI type `[I` (int array)
			// and wraps the returned array. Callers that read it often should keep the result
			// rather than re-read the property.
			get {
				const string __id = "MATERIAL_COLORS.[I";

				// GetObjectValue yields a local reference; FromJniHandle takes ownership of it
				// through TransferLocalRef.
				IntPtr __array = _members.StaticFields.GetObjectValue (__id).Handle;
			return global::Android.Runtime.JavaArray<int>.FromJniHandle (__array, JniHandleOwnership.TransferLocalRef);
			}
		}
		/// <summary>
		/// Cached delegate for the Java-to-managed onColorChanged callback.
		/// GetOnColorChanged_IHandler creates it on first request and reuses it afterwards.
		/// </summary>
		static Delegate cb_onColorChanged_I;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.syvizo.android.colorpicker']/class[@name='ColorPickerDialog']/method[@name='&lt;init&gt;' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe ColorPickerDialog () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A non-zero Handle means a Java peer is already bound to this instance, so no second
			// Java object is created.
			if (Handle != IntPtr.Zero)
				return;

			const string __id = "()V";
			try {
				// The Java object is created for the actual runtime type from GetType(), so a
				// managed subclass gets its own Java peer class. The order matters: SetHandle must
				// bind the new reference to this wrapper before FinishCreateInstance runs the Java
				// constructor against it.
				var __r = _members.InstanceMethods.StartCreateInstance (__id, GetType (), null);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, null);
			} finally {
			}
		}

		/// <summary>
		/// Cached delegate for the Java-to-managed afterTextChanged callback, shared by all
		/// instances.
		/// </summary>
		static Delegate cb_afterTextChanged_Landroid_text_Editable_;

		/// <summary>
		/// Named in the Register attribute on AfterTextChanged. The runtime asks for it when it
		/// registers native methods for a managed type that overrides AfterTextChanged. The null
		/// check makes sure the delegate is built only once.
		/// </summary>
		static Delegate GetAfterTextChanged_Landroid_text_Editable_Handler ()
		{
			if (cb_afterTextChanged_Landroid_text_Editable_ == null)
				cb_afterTextChanged_Landroid_text_Editable_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_AfterTextChanged_Landroid_text_Editable_);
			return cb_afterTextChanged_Landroid_text_Editable_;
		}

		/// <summary>
		/// Entry point that Java calls. It finds the managed peer for the Java `this` and for the
		/// Editable argument with DoNotTransfer, because references passed into a native method
		/// belong to JNI and must not be freed here.
		/// </summary>
		static void n_AfterTextChanged_Landroid_text_Editable_ (IntPtr jnienv, IntPtr native__this, IntPtr native_s)
		{
			global::SyviZo.Android.ColorPicker.ColorPickerDialog __this = global::Java.Lang.Object.GetObject<global::SyviZo.Android.ColorPicker.ColorPickerDialog> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Text.IEditable s = global::Java.Lang.Object.GetObject<global::Android.Text.IEditable> (native_s, JniHandleOwnership.DoNotTransfer);
			__this.AfterTextChanged (s);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.syvizo.android.colorpicker']/class[@name='ColorPickerDialog']/method[@name='afterTextChanged' and count(parameter)=1 and parameter[1][@type='android.text.Editable']]"
		[Register ("afterTextChanged", "(Landroid/text/Editable;)V", "GetAfterTextChanged_Landroid_text_Editable_Handler")]
		public virtual unsafe void AfterTextChanged (global::Android.Text.IEditable s)
		{
			// Managed-to-Java direction: calls the Java afterTextChanged on this object.
			const string __id = "afterTextChanged.(Landroid/text/Editable;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null s is sent to Java as a null reference (IntPtr.Zero). Otherwise s must be
				// a Java-backed object, because it is cast to Java.Lang.Object to get its handle.
				__args [0] = new JniArgumentValue ((s == null) ? IntPtr.Zero : ((global::Java.Lang.Object) s).Handle);
				// If the instance is exactly this type, the call dispatches virtually. If it is a
				// managed subclass, the call goes non-virtually to this class's Java
				// implementation, so a subclass override calling base does not loop back into
				// itself.
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// Keeps s, and with it the Java reference it holds, from being collected before
				// the JNI call has returned.
				GC.KeepAlive (s);
			}
		}

#pragma warning disable 0169
		/// <summary>
		/// Cached delegate for the Java-to-managed beforeTextChanged callback.
		/// </summary>
		static Delegate cb_beforeTextChanged_Ljava_lang_CharSequence_III;
#pragma warning restore 0169

		/// <summary>
		/// Returns the beforeTextChanged callback delegate, building it on first use. Its name
		/// matches the one in the Register attribute on BeforeTextChanged.
		/// </summary>
		static Delegate GetBeforeTextChanged_Ljava_lang_CharSequence_IIIHandler ()
		{
			if (cb_beforeTextChanged_Ljava_lang_CharSequence_III == null)
				cb_beforeTextChanged_Ljava_lang_CharSequence_III = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLIII_V) n_BeforeTextChanged_Ljava_lang_CharSequence_III);
			return cb_beforeTextChanged_Ljava_lang_CharSequence_III;
		}

		/// <summary>
		/// Forwards the three int arguments to the managed override unchanged and in the same
		/// order.
		/// </summary>
		static void n_BeforeTextChanged_Ljava_lang_CharSequence_III (IntPtr jnienv, IntPtr native__this, IntPtr native_s, int start, int count, int after)
		{
			global::SyviZo.Android.ColorPicker.ColorPickerDialog __this = global::Java.Lang.Object.GetObject<global::SyviZo.Android.ColorPicker.ColorPickerDialog> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Java.Lang.ICharSequence s = global::Java.Lang.Object.GetObject<global::Java.Lang.ICharSequence> (native_s, JniHandleOwnership.DoNotTransfer);
			__this.BeforeTextChanged (s, start, count, after);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.syvizo.android.colorpicker']/class[@name='ColorPickerDialog']/method[@name='beforeTextChanged' and count(parameter)=4 and parameter[1][@type='java.lang.CharSequence'] and parameter[2][@type='int'] and parameter[3][@type='int'] and parameter[4][@type='int']]"
		[Register ("beforeTextChanged", "(Ljava/lang/CharSequence;III)V", "GetBeforeTextChanged_Ljava_lang_CharSequence_IIIHandler")]
		public virtual unsafe void BeforeTextChanged (global::Java.Lang.ICharSequence s, int start, int count, int after)
		{
			// Managed-to-Java direction: calls the Java beforeTextChanged on this object.
			const string __id = "beforeTextChanged.(Ljava/lang/CharSequence;III)V";
			// ToLocalJniHandle creates a new local reference for s, and this method owns it, which
			// is why it is deleted in finally.
			IntPtr native_s = CharSequence.ToLocalJniHandle (s);
			try {
				// The arguments follow the JNI signature order (CharSequence, int, int, int).
				// Swapping any two of them would, for example, deliver count as start.
				JniArgumentValue* __args = stackalloc JniArgumentValue [4];
				__args [0] = new JniArgumentValue (native_s);
				__args [1] = new JniArgumentValue (start);
				__args [2] = new JniArgumentValue (count);
				__args [3] = new JniArgumentValue (after);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// Runs whether or not the Java call throws, so the local reference cannot pile up
				// in the current JNI frame.
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_s);
				GC.KeepAlive (s);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.syvizo.android.colorpicker']/class[@name='ColorPickerDialog']/method[@name='beforeTextChanged' and count(parameter)=4 and parameter[1][@type='java.lang.CharSequence'] and parameter[2][@type='int'] and parameter[3][@type='int'] and parameter[4][@type='int']]"
		public unsafe void BeforeTextChanged (string s, int start, int count, int after)
		{
			// Wraps the .NET string in a temporary Java string for the call and disposes it
			// afterwards. A null string is passed on as null.
			global::Java.Lang.String native_s = s == null ? null : new global::Java.Lang.String (s);
			this.BeforeTextChanged (native_s, start, count, after);
			if (native_s != null)
				native_s.Dispose ();
		}

		/// <summary>
		/// Lazily builds the delegate for the onColorChanged callback. Its name matches the one in
		/// the Register attribute on OnColorChanged.
		/// </summary>
		static Delegate GetOnColorChanged_IHandler ()
		{
			if (cb_onColorChanged_I == null)
				cb_onColorChanged_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_OnColorChanged_I);
			return cb_onColorChanged_I;
		}

		/// <summary>
		/// Java passes newColor as a plain int, so there is no reference to look up or release for
		/// it.
		/// </summary>
		static void n_OnColorChanged_I (IntPtr jnienv, IntPtr native__this, int newColor)
		{
			global::SyviZo.Android.ColorPicker.ColorPickerDialog __this = global::Java.Lang.Object.GetObject<global::SyviZo.Android.ColorPicker.ColorPickerDialog> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnColorChanged (newColor);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.syvizo.android.colorpicker']/class[@name='ColorPickerDialog']/method[@name='onColorChanged' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("onColorChanged", "(I)V", "GetOnColorChanged_IHandler")]
		public virtual unsafe void OnColorChanged (int newColor)
		{
			// Also satisfies ColorPickerView.IOnColorChangedListener, which the class declares, so
			// this dialog can be registered as that view's listener. The int crosses JNI
			// unchanged.
			const string __id = "onColorChanged.(I)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (newColor);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
			}
		}

		/// <summary>
		/// Cached delegate for the Java-to-managed onTextChanged callback.
		/// </summary>
		static Delegate cb_onTextChanged_Ljava_lang_CharSequence_III;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.syvizo.android.colorpicker']/class[@name='ColorPickerDialog']/method[@name='setColorPickerDialogListener' and count(parameter)=1 and parameter[1][@type='com.syvizo.android.colorpicker.ColorPickerDialogListener']]"
		[Register ("setColorPickerDialogListener", "(Lcom/syvizo/android/colorpicker/ColorPickerDialogListener;)V", "GetSetColorPickerDialogListener_Lcom_syvizo_android_colorpicker_ColorPickerDialogListener_Handler")]
		public virtual unsafe void SetColorPickerDialogListener (global::SyviZo.Android.ColorPicker.IColorPickerDialogListener? colorPickerDialogListener)
		{
			// The listener must derive from Java.Lang.Object, since it is cast to that type to get
			// its handle. A null listener is sent to Java as a null reference. The ColorSelected
			// and DialogDismissed events call this method themselves, so setting a listener
			// directly replaces the one they installed.
			const string __id = "setColorPickerDialogListener.(Lcom/syvizo/android/colorpicker/ColorPickerDialogListener;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((colorPickerDialogListener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) colorPickerDialogListener).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// Keeps the listener alive until Java has taken its own reference during the call.
				GC.KeepAlive (colorPickerDialogListener);
			}
		}

		/// <summary>
		/// Lazily builds the delegate for the onTextChanged callback. Its name matches the one in
		/// the Register attribute on OnTextChanged.
		/// </summary>
		static Delegate GetOnTextChanged_Ljava_lang_CharSequence_IIIHandler ()
		{
			if (cb_onTextChanged_Ljava_lang_CharSequence_III == null)
				cb_onTextChanged_Ljava_lang_CharSequence_III = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLIII_V) n_OnTextChanged_Ljava_lang_CharSequence_III);
			return cb_onTextChanged_Ljava_lang_CharSequence_III;
		}

		/// <summary>
		/// Note the parameter order: start, before, count. This differs from beforeTextChanged's
		/// start, count, after.
		/// </summary>
		static void n_OnTextChanged_Ljava_lang_CharSequence_III (IntPtr jnienv, IntPtr native__this, IntPtr native_s, int start, int before, int count)
		{
			global::SyviZo.Android.ColorPicker.ColorPickerDialog __this = global::Java.Lang.Object.GetObject<global::SyviZo.Android.ColorPicker.ColorPickerDialog> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Java.Lang.ICharSequence? s = global::Java.Lang.Object.GetObject<global::Java.Lang.ICharSequence> (native_s, JniHandleOwnership.DoNotTransfer);
			__this.OnTextChanged (s, start, before, count);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.syvizo.android.colorpicker']/class[@name='ColorPickerDialog']/method[@name='onTextChanged' and count(parameter)=4 and parameter[1][@type='java.lang.CharSequence'] and parameter[2][@type='int'] and parameter[3][@type='int'] and parameter[4][@type='int']]"
		[Register ("onTextChanged", "(Ljava/lang/CharSequence;III)V", "GetOnTextChanged_Ljava_lang_CharSequence_IIIHandler")]
		public virtual unsafe void OnTextChanged (global::Java.Lang.ICharSequence? s, int start, int before, int count)
		{
			// Managed-to-Java direction: calls the Java onTextChanged on this object. Following
			// the Android TextWatcher contract, replacing 2 characters at index 5 with 3 new ones
			// gives BeforeTextChanged(s, 5, 2, 3) and then OnTextChanged(s, 5, 2, 3): both calls
			// carry the same numbers, but their parameters have different names.
			const string __id = "onTextChanged.(Ljava/lang/CharSequence;III)V";
			// This creates a local reference that this method owns, which is deleted in finally.
			IntPtr native_s = CharSequence.ToLocalJniHandle (s);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [4];
				__args [0] = new JniArgumentValue (native_s);
				__args [1] = new JniArgumentValue (start);
				__args [2] = new JniArgumentValue (before);
				__args [3] = new JniArgumentValue (count);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_s);
				GC.KeepAlive (s);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.syvizo.android.colorpicker']/class[@name='ColorPickerDialog']/method[@name='onTextChanged' and count(parameter)=4 and parameter[1][@type='java.lang.CharSequence'] and parameter[2][@type='int'] and parameter[3][@type='int'] and parameter[4][@type='int']]"
		public unsafe void OnTextChanged (string? s, int start, int before, int count)
		{
			// Nullable-string convenience overload. It makes a temporary Java string, or passes
			// null, and disposes that string after the call.
			global::Java.Lang.String? native_s = s == null ? null : new global::Java.Lang.String (s);
			this.OnTextChanged (native_s, start, before, count);
			if (native_s != null)
				native_s.Dispose ();
		}

		/// <summary>
		/// Cached delegate for the Java-to-managed setColorPickerDialogListener callback.
		/// </summary>
		static Delegate cb_setColorPickerDialogListener_Lcom_syvizo_android_colorpicker_ColorPickerDialogListener_;

		/// <summary>
		/// Lets a managed subclass override SetColorPickerDialogListener and still receive calls
		/// that Java makes on it.
		/// </summary>
		static Delegate GetSetColorPickerDialogListener_Lcom_syvizo_android_colorpicker_ColorPickerDialogListener_Handler ()
		{
			if (cb_setColorPickerDialogListener_Lcom_syvizo_android_colorpicker_ColorPickerDialogListener_ == null)
				cb_setColorPickerDialogListener_Lcom_syvizo_android_colorpicker_ColorPickerDialogListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetColorPickerDialogListener_Lcom_syvizo_android_colorpicker_ColorPickerDialogListener_);
			return cb_setColorPickerDialogListener_Lcom_syvizo_android_colorpicker_ColorPickerDialogListener_;
		}

		/// <summary>
		/// Finds the listener's managed wrapper without taking ownership of the reference Java
		/// passed in, then calls the managed override.
		/// </summary>
		static void n_SetColorPickerDialogListener_Lcom_syvizo_android_colorpicker_ColorPickerDialogListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_colorPickerDialogListener)
		{
			global::SyviZo.Android.ColorPicker.ColorPickerDialog __this = global::Java.Lang.Object.GetObject<global::SyviZo.Android.ColorPicker.ColorPickerDialog> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::SyviZo.Android.ColorPicker.IColorPickerDialogListener? colorPickerDialogListener = global::Java.Lang.Object.GetObject<global::SyviZo.Android.ColorPicker.IColorPickerDialogListener> (native_colorPickerDialogListener, JniHandleOwnership.DoNotTransfer);
			__this.SetColorPickerDialogListener (colorPickerDialogListener);
		}

		/// <summary>
		/// Weak reference to the single listener implementor shared by the ColorSelected and
		/// DialogDismissed events. Because it is weak, this field alone does not keep the
		/// implementor alive.
		/// </summary>
		WeakReference? weak_implementor_SetColorPickerDialogListener;

		// Metadata.xml XPath interface reference: path="/api/package[@name='com.syvizo.android.colorpicker']/interface[@name='ColorPickerDialog.DialogType']"
		[Register ("com/syvizo/android/colorpicker/ColorPickerDialog$DialogType", "", "SyviZo.Android.ColorPicker.ColorPickerDialog/IDialogTypeInvoker")]
		public interface IDialogType : global::Java.Lang.Annotation.IAnnotation {

		}

		/// <summary>
		/// Wrapper used when a Java object implementing the DialogType annotation interface reaches
		/// managed code. Each method looks up its Java method ID on first use and calls it on the
		/// wrapped object.
		/// </summary>
		[Register ("com/syvizo/android/colorpicker/ColorPickerDialog$DialogType", DoNotGenerateAcw=true)]
		internal class IDialogTypeInvoker : global::Java.Lang.Object, IDialogType {

			/// <summary>
			/// Member table for the DialogType interface itself. It is separate from the outer
			/// class's table.
			/// </summary>
			static readonly JniPeerMembers _members = new XAPeerMembers ("com/syvizo/android/colorpicker/ColorPickerDialog$DialogType", typeof (IDialogTypeInvoker));

			/// <summary>
			/// Global reference to the runtime class of the wrapped object, not to the interface.
			/// All the per-instance method IDs below are resolved against it.
			/// </summary>
			IntPtr class_ref;

			/// <summary>
			/// Returns the managed peer for the handle, reusing an existing wrapper or making one
			/// through this invoker. The transfer argument decides who owns the handle.
			/// </summary>
			public static IDialogType GetObject (IntPtr handle, JniHandleOwnership transfer)
			{
				return global::Java.Lang.Object.GetObject<IDialogType> (handle, transfer);
			}

			/// <summary>
			/// Runs before the base constructor takes the handle. If the object does not implement
			/// DialogType, it throws InvalidCastException naming the object's actual Java class,
			/// and no wrapper is created.
			/// </summary>
			static IntPtr Validate (IntPtr handle)
			{
				if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
					throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
							JNIEnv.GetClassNameFromInstance (handle), "com.syvizo.android.colorpicker.ColorPickerDialog.DialogType"));
				return handle;
			}

			/// <summary>
			/// Deletes the global class reference and then zeroes the field, so a second Dispose
			/// skips the delete. Base disposal then releases the object's own handle.
			/// </summary>
			protected override void Dispose (bool disposing)
			{
				if (this.class_ref != IntPtr.Zero)
					JNIEnv.DeleteGlobalRef (this.class_ref);
				this.class_ref = IntPtr.Zero;
				base.Dispose (disposing);
			}

			/// <summary>
			/// GetObjectClass returns a local reference, which is only valid in the current native
			/// frame. It is promoted to a global reference so it stays usable across later calls,
			/// and the local reference is deleted at once.
			/// </summary>
			public IDialogTypeInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
			{
				IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
				this.class_ref = JNIEnv.NewGlobalRef (local_ref);
				JNIEnv.DeleteLocalRef (local_ref);
			}

			/// <summary>
			/// The interface's own class. It is used only by Validate for the instance-of check.
			/// </summary>
			static IntPtr java_class_ref {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			/// <summary>
			/// Gives the runtime the DialogType member table for this invoker.
			/// </summary>
			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			/// <summary>
			/// Returns the wrapped object's runtime class rather than the interface class, matching
			/// the class that the method IDs were resolved against.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			/// <summary>
			/// Managed type recorded in the DialogType member table.
			/// </summary>
			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			/// <summary>
			/// Cached delegate for the Java-to-managed annotationType callback.
			/// </summary>
			static Delegate cb_annotationType;
#pragma warning disable 0169
			/// <summary>
			/// Builds the annotationType callback delegate once and reuses it.
			/// </summary>
			static Delegate GetAnnotationTypeHandler ()
			{
				if (cb_annotationType == null)
					cb_annotationType = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_AnnotationType);
				return cb_annotationType;
			}

			/// <summary>
			/// The Class is returned as a new local reference. JNI frees local references when the
			/// native call returns to Java.
			/// </summary>
			static IntPtr n_AnnotationType (IntPtr jnienv, IntPtr native__this)
			{
				global::SyviZo.Android.ColorPicker.ColorPickerDialog.IDialogType __this = global::Java.Lang.Object.GetObject<global::SyviZo.Android.ColorPicker.ColorPickerDialog.IDialogType> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				return JNIEnv.ToLocalJniHandle (__this.AnnotationType ());
			}
#pragma warning restore 0169

			/// <summary>
			/// Method ID cached per instance. Zero means it has not been looked up yet.
			/// </summary>
			IntPtr id_annotationType;
			public Java.Lang.Class AnnotationType ()
			{
				if (id_annotationType == IntPtr.Zero)
					id_annotationType = JNIEnv.GetMethodID (class_ref, "annotationType", "()Ljava/lang/Class;");
				// The returned Class reference is a local reference that passes to the wrapper
				// through TransferLocalRef.
				return global::Java.Lang.Object.GetObject<Java.Lang.Class> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_annotationType), JniHandleOwnership.TransferLocalRef);
			}

			/// <summary>
			/// Cached delegate for the Java-to-managed equals callback.
			/// </summary>
			static Delegate cb_equals_Ljava_lang_Object_;
#pragma warning disable 0169
			/// <summary>
			/// Builds the equals callback delegate once and reuses it.
			/// </summary>
			static Delegate GetEquals_Ljava_lang_Object_Handler ()
			{
				if (cb_equals_Ljava_lang_Object_ == null)
					cb_equals_Ljava_lang_Object_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_Z) n_Equals_Ljava_lang_Object_);
				return cb_equals_Ljava_lang_Object_;
			}

			/// <summary>
			/// Looks up both the peer and the argument with DoNotTransfer, because Java still owns
			/// both references.
			/// </summary>
			static bool n_Equals_Ljava_lang_Object_ (IntPtr jnienv, IntPtr native__this, IntPtr native_obj)
			{
				global::SyviZo.Android.ColorPicker.ColorPickerDialog.IDialogType __this = global::Java.Lang.Object.GetObject<global::SyviZo.Android.ColorPicker.ColorPickerDialog.IDialogType> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				global::Java.Lang.Object? obj = global::Java.Lang.Object.GetObject<Java.Lang.Object> (native_obj, JniHandleOwnership.DoNotTransfer);
				return __this.Equals (obj);
			}
#pragma warning restore 0169

			/// <summary>
			/// Cached method ID for equals, filled in on the first call.
			/// </summary>
			IntPtr id_equals_Ljava_lang_Object_;
			public unsafe bool Equals (Java.Lang.Object? obj)
			{
				if (id_equals_Ljava_lang_Object_ == IntPtr.Zero)
					id_equals_Ljava_lang_Object_ = JNIEnv.GetMethodID (class_ref, "equals", "(Ljava/lang/Object;)Z");
				// Uses a one-element JValue array built from obj's handle. The call dispatches
				// virtually to the equals of the wrapped object's class.
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (obj);
				return JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_equals_Ljava_lang_Object_, __args);
			}

			/// <summary>
			/// Cached delegate for the Java-to-managed hashCode callback.
			/// </summary>
			static Delegate cb_hashCode;
#pragma warning disable 0169
			/// <summary>
			/// Builds the hashCode callback delegate once and reuses it.
			/// </summary>
			static Delegate GetGetHashCodeHandler ()
			{
				if (cb_hashCode == null)
					cb_hashCode = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetHashCode);
				return cb_hashCode;
			}

			/// <summary>
			/// Returns the peer's managed GetHashCode result to Java as an int.
			/// </summary>
			static int n_GetHashCode (IntPtr jnienv, IntPtr native__this)
			{
				global::SyviZo.Android.ColorPicker.ColorPickerDialog.IDialogType __this = global::Java.Lang.Object.GetObject<global::SyviZo.Android.ColorPicker.ColorPickerDialog.IDialogType> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				return __this.GetHashCode ();
			}
#pragma warning restore 0169

			/// <summary>
			/// Cached method ID for hashCode, filled in on the first call.
			/// </summary>
			IntPtr id_hashCode;
			public int GetHashCode ()
			{
				if (id_hashCode == IntPtr.Zero)
					id_hashCode = JNIEnv.GetMethodID (class_ref, "hashCode", "()I");
				// Calls the Java hashCode of the wrapped object directly through the cached ID.
				return JNIEnv.CallIntMethod (((global::Java.Lang.Object) this).Handle, id_hashCode);
			}

			/// <summary>
			/// Cached delegate for the Java-to-managed toString callback.
			/// </summary>
			static Delegate cb_toString;
#pragma warning disable 0169
			/// <summary>
			/// Builds the toString callback delegate once and reuses it.
			/// </summary>
			static Delegate GetToStringHandler ()
			{
				if (cb_toString == null)
					cb_toString = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_ToString);
				return cb_toString;
			}

			/// <summary>
			/// Converts the managed string into a new Java string, which becomes the return value's
			/// local reference.
			/// </summary>
			static IntPtr n_ToString (IntPtr jnienv, IntPtr native__this)
			{
				global::SyviZo.Android.ColorPicker.ColorPickerDialog.IDialogType __this = global::Java.Lang.Object.GetObject<global::SyviZo.Android.ColorPicker.ColorPickerDialog.IDialogType> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				return JNIEnv.NewString (__this.ToString ());
			}
#pragma warning restore 0169

			/// <summary>
			/// Cached method ID for toString, filled in on the first call.
			/// </summary>
			IntPtr id_toString;
			public unsafe string ToString ()
			{
				if (id_toString == IntPtr.Zero)
					id_toString = JNIEnv.GetMethodID (class_ref, "toString", "()Ljava/lang/String;");
				// GetString reads the Java string into a .NET string and frees the local reference
				// through TransferLocalRef.
				return JNIEnv.GetString (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_toString), JniHandleOwnership.TransferLocalRef);
			}

		}

		// Metadata.xml XPath class reference: path="/api/package[@name='com.syvizo.android.colorpicker']/class[@name='ColorPickerDialog.Builder']"
		[Register ("com/syvizo/android/colorpicker/ColorPickerDialog$Builder", DoNotGenerateAcw = true)]
		public sealed class Builder : global::Java.Lang.Object {

			/// <summary>
			/// Member table for the Java Builder class.
			/// </summary>
			static readonly JniPeerMembers _members = new XAPeerMembers ("com/syvizo/android/colorpicker/ColorPickerDialog$Builder", typeof (Builder));

			/// <summary>
			/// Raw JNI handle of the Java Builder class. It hides the base class_ref in the same
			/// way as on the dialog.
			/// </summary>
			internal static new IntPtr class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			/// <summary>
			/// Gives the runtime the Builder member table.
			/// </summary>
			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			/// <summary>
			/// Builder is sealed, so this always equals the Builder class itself.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			/// <summary>
			/// Managed type recorded in the Builder member table.
			/// </summary>
			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			/// <summary>
			/// Internal, so code outside this assembly gets a Builder from NewBuilder or from a
			/// setter's return value rather than by constructing one.
			/// </summary>
			internal Builder (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.syvizo.android.colorpicker']/class[@name='ColorPickerDialog.Builder']/method[@name='create' and count(parameter)=0]"
			[Register ("create", "()Lcom/syvizo/android/colorpicker/ColorPickerDialog;", "")]
			public unsafe global::SyviZo.Android.ColorPicker.ColorPickerDialog Create ()
			{
				// Ends the chain by producing the dialog. Abstract-style invocation always
				// dispatches virtually, which is sufficient because Builder is sealed and has no
				// managed subclasses.
				const string __id = "create.()Lcom/syvizo/android/colorpicker/ColorPickerDialog;";
				try {
					global::Java.Interop.JniObjectReference __o = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
					// The dialog wrapper takes ownership of the returned local reference.
					return global::Java.Lang.Object.GetObject<global::SyviZo.Android.ColorPicker.ColorPickerDialog> (__o.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.syvizo.android.colorpicker']/class[@name='ColorPickerDialog.Builder']/method[@name='setAllowCustom' and count(parameter)=1 and parameter[1][@type='boolean']]"
			[Register ("setAllowCustom", "(Z)Lcom/syvizo/android/colorpicker/ColorPickerDialog$Builder;", "")]
			public unsafe global::SyviZo.Android.ColorPicker.ColorPickerDialog.Builder SetAllowCustom (bool allowCustom)
			{
				// Like every setter below, this makes one JNI call and returns the builder that
				// Java returns, looked up by its handle, so calls can be chained.
				const string __id = "setAllowCustom.(Z)Lcom/syvizo/android/colorpicker/ColorPickerDialog$Builder;";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					// The bool is sent as a Java boolean, matching the Z in the signature.
					__args [0] = new JniArgumentValue (allowCustom);
					global::Java.Interop.JniObjectReference __o = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args);
					return global::Java.Lang.Object.GetObject<global::SyviZo.Android.ColorPicker.ColorPickerDialog.Builder> (__o.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.syvizo.android.colorpicker']/class[@name='ColorPickerDialog.Builder']/method[@name='setAllowPresets' and count(parameter)=1 and parameter[1][@type='boolean']]"
			[Register ("setAllowPresets", "(Z)Lcom/syvizo/android/colorpicker/ColorPickerDialog$Builder;", "")]
			public unsafe global::SyviZo.Android.ColorPicker.ColorPickerDialog.Builder SetAllowPresets (bool allowPresets)
			{
				// Sends the flag as a Java boolean and returns the builder Java gives back.
				const string __id = "setAllowPresets.(Z)Lcom/syvizo/android/colorpicker/ColorPickerDialog$Builder;";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (allowPresets);
					global::Java.Interop.JniObjectReference __o = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args);
					return global::Java.Lang.Object.GetObject<global::SyviZo.Android.ColorPicker.ColorPickerDialog.Builder> (__o.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.syvizo.android.colorpicker']/class[@name='ColorPickerDialog.Builder']/method[@name='setColor' and count(parameter)=1 and parameter[1][@type='int']]"
			[Register ("setColor", "(I)Lcom/syvizo/android/colorpicker/ColorPickerDialog$Builder;", "")]
			public unsafe global::SyviZo.Android.ColorPicker.ColorPickerDialog.Builder SetColor (int color)
			{
				// The int crosses JNI unchanged, so a hex value above 0x7FFFFFFF must be given as
				// its signed form. For example, 0xFF00FF00 is 4278255360, and 4278255360 minus
				// 2^32 gives -16711936, which is what an unchecked cast yields.
				const string __id = "setColor.(I)Lcom/syvizo/android/colorpicker/ColorPickerDialog$Builder;";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (color);
					global::Java.Interop.JniObjectReference __o = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args);
					return global::Java.Lang.Object.GetObject<global::SyviZo.Android.ColorPicker.ColorPickerDialog.Builder> (__o.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.syvizo.android.colorpicker']/class[@name='ColorPickerDialog.Builder']/method[@name='setColorShape' and count(parameter)=1 and parameter[1][@type='int']]"
			[Register ("setColorShape", "(I)Lcom/syvizo/android/colorpicker/ColorPickerDialog$Builder;", "")]
			public unsafe global::SyviZo.Android.ColorPicker.ColorPickerDialog.Builder SetColorShape (int colorShape)
			{
				// The int is not checked here, so any allowed range is up to the Java side.
				const string __id = "setColorShape.(I)Lcom/syvizo/android/colorpicker/ColorPickerDialog$Builder;";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (colorShape);
					global::Java.Interop.JniObjectReference __o = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args);
					return global::Java.Lang.Object.GetObject<global::SyviZo.Android.ColorPicker.ColorPickerDialog.Builder> (__o.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.syvizo.android.colorpicker']/class[@name='ColorPickerDialog.Builder']/method[@name='setCustomButtonText' and count(parameter)=1 and parameter[1][@type='int']]"
			[Register ("setCustomButtonText", "(I)Lcom/syvizo/android/colorpicker/ColorPickerDialog$Builder;", "")]
			public unsafe global::SyviZo.Android.ColorPicker.ColorPickerDialog.Builder SetCustomButtonText (int customButtonText)
			{
				// Takes an int, as the (I) signature requires, not a string.
				const string __id = "setCustomButtonText.(I)Lcom/syvizo/android/colorpicker/ColorPickerDialog$Builder;";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (customButtonText);
					global::Java.Interop.JniObjectReference __o = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args);
					return global::Java.Lang.Object.GetObject<global::SyviZo.Android.ColorPicker.ColorPickerDialog.Builder> (__o.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.syvizo.android.colorpicker']/class[@name='ColorPickerDialog.Builder']/method[@name='setDialogId' and count(parameter)=1 and parameter[1][@type='int']]"
			[Register ("setDialogId", "(I)Lcom/syvizo/android/colorpicker/ColorPickerDialog$Builder;", "")]
			public unsafe global::SyviZo.Android.ColorPicker.ColorPickerDialog.Builder SetDialogId (int dialogId)
			{
				// Passes the id through unchanged and returns the builder.
				const string __id = "setDialogId.(I)Lcom/syvizo/android/colorpicker/ColorPickerDialog$Builder;";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (dialogId);
					global::Java.Interop.JniObjectReference __o = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args);
					return global::Java.Lang.Object.GetObject<global::SyviZo.Android.ColorPicker.ColorPickerDialog.Builder> (__o.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.syvizo.android.colorpicker']/class[@name='ColorPickerDialog.Builder']/method[@name='setDialogTitle' and count(parameter)=1 and parameter[1][@type='int']]"
			[Register ("setDialogTitle", "(I)Lcom/syvizo/android/colorpicker/ColorPickerDialog$Builder;", "")]
			public unsafe global::SyviZo.Android.ColorPicker.ColorPickerDialog.Builder SetDialogTitle (int dialogTitle)
			{
				// Takes an int, as the (I) signature requires, not a string.
				const string __id = "setDialogTitle.(I)Lcom/syvizo/android/colorpicker/ColorPickerDialog$Builder;";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (dialogTitle);
					global::Java.Interop.JniObjectReference __o = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args);
					return global::Java.Lang.Object.GetObject<global::SyviZo.Android.ColorPicker.ColorPickerDialog.Builder> (__o.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.syvizo.android.colorpicker']/class[@name='ColorPickerDialog.Builder']/method[@name='setDialogType' and count(parameter)=1 and parameter[1][@type='int']]"
			[Register ("setDialogType", "(I)Lcom/syvizo/android/colorpicker/ColorPickerDialog$Builder;", "")]
			public unsafe global::SyviZo.Android.ColorPicker.ColorPickerDialog.Builder SetDialogType (int dialogType)
			{
				// Passes the value through unchanged. The dialog class declares the int constants
				// TypeCustom = 0 and TypePresets = 1.
				const string __id = "setDialogType.(I)Lcom/syvizo/android/colorpicker/ColorPickerDialog$Builder;";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (dialogType);
					global::Java.Interop.JniObjectReference __o = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args);
					return global::Java.Lang.Object.GetObject<global::SyviZo.Android.ColorPicker.ColorPickerDialog.Builder> (__o.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.syvizo.android.colorpicker']/class[@name='ColorPickerDialog.Builder']/method[@name='setPresets' and count(parameter)=1 and parameter[1][@type='int[]']]"
			[Register ("setPresets", "([I)Lcom/syvizo/android/colorpicker/ColorPickerDialog$Builder;", "")]
			public unsafe global::SyviZo.Android.ColorPicker.ColorPickerDialog.Builder SetPresets (int[] presets)
			{
				// Unlike the other setters, this one has to marshal an array.
				const string __id = "setPresets.([I)Lcom/syvizo/android/colorpicker/ColorPickerDialog$Builder;";
				// NewArray copies presets into a new Java int array held by a local reference. For
				// example, {1, 2, 3} reaches Java as a 3-element int[].
				IntPtr native_presets = JNIEnv.NewArray (presets);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_presets);
					global::Java.Interop.JniObjectReference __o = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args);
					return global::Java.Lang.Object.GetObject<global::SyviZo.Android.ColorPicker.ColorPickerDialog.Builder> (__o.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					// After the call, the Java array's elements are copied back into presets, so
					// the managed array reflects any change Java made to them. The local reference
					// is then deleted.
					if (presets != null) {
						JNIEnv.CopyArray (native_presets, presets);
						JNIEnv.DeleteLocalRef (native_presets);
					}
					GC.KeepAlive (presets);
				}
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.syvizo.android.colorpicker']/class[@name='ColorPickerDialog.Builder']/method[@name='setPresetsButtonText' and count(parameter)=1 and parameter[1][@type='int']]"
			[Register ("setPresetsButtonText", "(I)Lcom/syvizo/android/colorpicker/ColorPickerDialog$Builder;", "")]
			public unsafe global::SyviZo.Android.ColorPicker.ColorPickerDialog.Builder SetPresetsButtonText (int presetsButtonText)
			{
				// Takes an int, as the (I) signature requires, not a string.
				const string __id = "setPresetsButtonText.(I)Lcom/syvizo/android/colorpicker/ColorPickerDialog$Builder;";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (presetsButtonText);
					global::Java.Interop.JniObjectReference __o = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args);
					return global::Java.Lang.Object.GetObject<global::SyviZo.Android.ColorPicker.ColorPickerDialog.Builder> (__o.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.syvizo.android.colorpicker']/class[@name='ColorPickerDialog.Builder']/method[@name='setSelectedButtonText' and count(parameter)=1 and parameter[1][@type='int']]"
			[Register ("setSelectedButtonText", "(I)Lcom/syvizo/android/colorpicker/ColorPickerDialog$Builder;", "")]
			public unsafe global::SyviZo.Android.ColorPicker.ColorPickerDialog.Builder SetSelectedButtonText (int selectedButtonText)
			{
				// Takes an int, as the (I) signature requires, not a string.
				const string __id = "setSelectedButtonText.(I)Lcom/syvizo/android/colorpicker/ColorPickerDialog$Builder;";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (selectedButtonText);
					global::Java.Interop.JniObjectReference __o = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args);
					return global::Java.Lang.Object.GetObject<global::SyviZo.Android.ColorPicker.ColorPickerDialog.Builder> (__o.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.syvizo.android.colorpicker']/class[@name='ColorPickerDialog.Builder']/method[@name='setShowAlphaSlider' and count(parameter)=1 and parameter[1][@type='boolean']]"
			[Register ("setShowAlphaSlider", "(Z)Lcom/syvizo/android/colorpicker/ColorPickerDialog$Builder;", "")]
			public unsafe global::SyviZo.Android.ColorPicker.ColorPickerDialog.Builder SetShowAlphaSlider (bool showAlphaSlider)
			{
				// Sends the flag as a Java boolean and returns the builder Java gives back.
				const string __id = "setShowAlphaSlider.(Z)Lcom/syvizo/android/colorpicker/ColorPickerDialog$Builder;";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (showAlphaSlider);
					global::Java.Interop.JniObjectReference __o = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args);
					return global::Java.Lang.Object.GetObject<global::SyviZo.Android.ColorPicker.ColorPickerDialog.Builder> (__o.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.syvizo.android.colorpicker']/class[@name='ColorPickerDialog.Builder']/method[@name='setShowColorShades' and count(parameter)=1 and parameter[1][@type='boolean']]"
			[Register ("setShowColorShades", "(Z)Lcom/syvizo/android/colorpicker/ColorPickerDialog$Builder;", "")]
			public unsafe global::SyviZo.Android.ColorPicker.ColorPickerDialog.Builder SetShowColorShades (bool showColorShades)
			{
				// Sends the flag as a Java boolean and returns the builder Java gives back.
				const string __id = "setShowColorShades.(Z)Lcom/syvizo/android/colorpicker/ColorPickerDialog$Builder;";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (showColorShades);
					global::Java.Interop.JniObjectReference __o = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args);
					return global::Java.Lang.Object.GetObject<global::SyviZo.Android.ColorPicker.ColorPickerDialog.Builder> (__o.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.syvizo.android.colorpicker']/class[@name='ColorPickerDialog.Builder']/method[@name='show' and count(parameter)=1 and parameter[1][@type='androidx.fragment.app.FragmentActivity']]"
			[Register ("show", "(Landroidx/fragment/app/FragmentActivity;)V", "")]
			public unsafe void Show (global::AndroidX.Fragment.App.FragmentActivity? activity)
			{
				// Returns void, so Show ends the chain instead of Create. A null activity is sent
				// as a Java null reference.
				const string __id = "show.(Landroidx/fragment/app/FragmentActivity;)V";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue ((activity == null) ? IntPtr.Zero : ((global::Java.Lang.Object) activity).Handle);
					_members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
				} finally {
					// Keeps the activity wrapper alive until the Java call has returned.
					GC.KeepAlive (activity);
				}
			}

		}

		/// <summary>
		/// The first handler added to either event creates an implementor and installs it through
		/// SetColorPickerDialogListener. Later handlers attach to the same implementor, found
		/// through the weak reference.
		/// </summary>
		public event EventHandler<ColorSelectedEventArgs> ColorSelected {
			add {
				global::Java.Interop.EventHelper.AddEventHandler<global::SyviZo.Android.ColorPicker.IColorPickerDialogListener, global::SyviZo.Android.ColorPicker.IColorPickerDialogListenerImplementor> (
						ref weak_implementor_SetColorPickerDialogListener,
						__CreateIColorPickerDialogListenerImplementor,
						SetColorPickerDialogListener,
						(__h) => __h.OnColorSelectedHandler += value
				);
			}
			// After the handler is removed, __IsEmpty is checked. Once the implementor reports
			// empty, the Java listener is cleared with SetColorPickerDialogListener(null).
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::SyviZo.Android.ColorPicker.IColorPickerDialogListener, global::SyviZo.Android.ColorPicker.IColorPickerDialogListenerImplementor> (
						ref weak_implementor_SetColorPickerDialogListener,
						global::SyviZo.Android.ColorPicker.IColorPickerDialogListenerImplementor.__IsEmpty,
						(v) => SetColorPickerDialogListener (null),
						(__h) => __h.OnColorSelectedHandler -= value
				);
			}
		}

		/// <summary>
		/// Factory used by both events. It hands this dialog to the new implementor.
		/// </summary>
		IColorPickerDialogListenerImplementor __CreateIColorPickerDialogListenerImplementor ()
		{
			return new IColorPickerDialogListenerImplementor (this);
		}


		/// <summary>
		/// Shares weak_implementor_SetColorPickerDialogListener with ColorSelected, so both events
		/// live on one Java listener, and adding a handler to one event leaves the other's handlers
		/// in place.
		/// </summary>
		public event EventHandler<DialogDismissedEventArgs> DialogDismissed {
			add {
				global::Java.Interop.EventHelper.AddEventHandler<global::SyviZo.Android.ColorPicker.IColorPickerDialogListener, global::SyviZo.Android.ColorPicker.IColorPickerDialogListenerImplementor> (
						ref weak_implementor_SetColorPickerDialogListener,
						__CreateIColorPickerDialogListenerImplementor,
						SetColorPickerDialogListener,
						(__h) => __h.OnDialogDismissedHandler += value
				);
			}
			// Removes only this event's handler. The listener is cleared only when the shared
			// implementor reports empty.
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::SyviZo.Android.ColorPicker.IColorPickerDialogListener, global::SyviZo.Android.ColorPicker.IColorPickerDialogListenerImplementor> (
						ref weak_implementor_SetColorPickerDialogListener,
						global::SyviZo.Android.ColorPicker.IColorPickerDialogListenerImplementor.__IsEmpty,
						(v) => SetColorPickerDialogListener (null),
						(__h) => __h.OnDialogDismissedHandler -= value
				);
			}
		}
	}
}
