/*
 * Exposes a Java color-picker preference class to managed code through JNI. The constructors
 * create the Java peer and bind its handle, and each managed member forwards to the Java method
 * named by its JNI signature through the shared _members table. The static n_* callbacks carry
 * calls the other way: when Java invokes one of these methods, they find the managed peer for the
 * Java handle and call its virtual member, so managed overrides take effect. The ShowDialog event
 * sits on top of SetOnShowDialogListener, using a single weakly held implementor that turns Java
 * listener calls into event raises. Listeners implemented in Java are wrapped by the invoker
 * class, which calls onShowColorPickerDialog back over JNI.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace SyviZo.Android.ColorPicker {

// Metadata.xml XPath class reference: path="/api/package[@name='com.syvizo.android.colorpicker']/class[@name='ColorPreference']"
[global::Android.Runtime.RegisterAttribute("com/syvizo/android/colorpicker/ColorPreference", DoNotGenerateAcw=true)]
public class ColorPreference : global::Android.Preferences.Preference, global::SyviZo.Android.ColorPicker.IColorPickerDialogListener {
	/// <summary>
	/// Holds the Java class and cached method lookups for ColorPreference. Every call in this class
	/// goes through it, keyed by "name.signature" strings, so each id string must match the Java
	/// method's name and signature exactly or the lookup fails at run time.
	/// </summary>
	static readonly JniPeerMembers _members = new XAPeerMembers ("com/syvizo/android/colorpicker/ColorPreference", typeof (ColorPreference));

	/// <summary>
	/// Raw JNI handle of the Java class; `new` hides the base member of the same name.
	/// </summary>
	internal static new IntPtr class_ref {
		get { return _members.JniPeerType.PeerReference.Handle; }
	}

	public override global::Java.Interop.JniPeerMembers JniPeerMembers {
		get { return _members; }
	}

	/// <summary>
	/// ThresholdClass and ThresholdType give the Java.Lang.Object base this class's Java class and
	/// managed type, which it uses when dispatching calls for instances of managed subclasses.
	/// </summary>
	protected override IntPtr ThresholdClass {
		get { return _members.JniPeerType.PeerReference.Handle; }
	}

	protected override global::System.Type ThresholdType {
		get { return _members.ManagedPeerType; }
	}

	/// <summary>
	/// Wraps a Java object that already exists; transfer tells the base whether this wrapper takes
	/// over the JNI reference it is given.
	/// </summary>
	protected ColorPreference (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
	{
	}

	// Metadata.xml XPath constructor reference: path="/api/package[@name='com.syvizo.android.colorpicker']/class[@name='ColorPreference']/constructor[@name='ColorPreference' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='android.util.AttributeSet']]"
	[global::Android.Runtime.RegisterAttribute (".ctor", "(Landroid/content/Context;Landroid/util/AttributeSet;)V", "")]
	public unsafe ColorPreference (global::Android.Content.Context context, global::Android.Util.IAttributeSet attrs)
		: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
	{
		// A non-zero handle here means the managed object is being attached to a Java object that
		// already exists, so no second Java object may be created.
		if (Handle != IntPtr.Zero)
			return;
	
		// This signature picks the Java constructor taking a Context and an AttributeSet.
		const string __id = "(Landroid/content/Context;Landroid/util/AttributeSet;)V";
	
		// The argument block lives on the stack only for this call; a null managed argument is
		// passed as a null Java reference.
		var __args = stackalloc JniArgumentValue [2];
		__args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
		__args [1] = new JniArgumentValue ((attrs == null) ? IntPtr.Zero : ((global::Java.Lang.Object) attrs).Handle);
		// Creation is split in two: StartCreateInstance returns the new Java object's reference,
		// SetHandle must bind it to this wrapper, and only then does FinishCreateInstance complete
		// construction with the same arguments. GetType is passed so a managed subclass gets its
		// own Java class.
		var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (),  __args);
		SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
		_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
		// Keeps the managed arguments reachable until the Java calls have returned, so their
		// handles stay valid while Java uses them.
		GC.KeepAlive (context);
		GC.KeepAlive (attrs);
	}

	// Metadata.xml XPath constructor reference: path="/api/package[@name='com.syvizo.android.colorpicker']/class[@name='ColorPreference']/constructor[@name='ColorPreference' and count(parameter)=3 and parameter[1][@type='android.content.Context'] and parameter[2][@type='android.util.AttributeSet'] and parameter[3][@type='int']]"
	[global::Android.Runtime.RegisterAttribute (".ctor", "(Landroid/content/Context;Landroid/util/AttributeSet;I)V", "")]
	public unsafe ColorPreference (global::Android.Content.Context context, global::Android.Util.IAttributeSet attrs, int defStyle)
		: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
	{
		// Same attach-or-create check as the two-argument constructor.
		if (Handle != IntPtr.Zero)
			return;
	
		const string __id = "(Landroid/content/Context;Landroid/util/AttributeSet;I)V";
	
		var __args = stackalloc JniArgumentValue [3];
		__args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
		__args [1] = new JniArgumentValue ((attrs == null) ? IntPtr.Zero : ((global::Java.Lang.Object) attrs).Handle);
		// defStyle crosses as a plain JNI int, so it needs no handle and no KeepAlive.
		__args [2] = new JniArgumentValue (defStyle);
		var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (),  __args);
		SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
		_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
		GC.KeepAlive (context);
		GC.KeepAlive (attrs);
	}

	// Metadata.xml XPath method reference: path="/api/package[@name='com.syvizo.android.colorpicker']/class[@name='ColorPreference']/method[@name='getFragmentTag' and count(parameter)=0]"
	public virtual unsafe string FragmentTag {
		// Registers the getter under getFragmentTag, so Java calls to that method are routed
		// through GetGetFragmentTagHandler to any managed override.
		[global::Android.Runtime.RegisterAttribute ("getFragmentTag", "()Ljava/lang/String;", "GetGetFragmentTagHandler")]
		get {
			const string __id = "getFragmentTag.()Ljava/lang/String;";
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
			// The Java string comes back as a local reference. GetString turns it into a managed
			// string, and TransferLocalRef releases that reference.
			return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}
	}

	// Metadata.xml XPath method reference: path="/api/package[@name='com.syvizo.android.colorpicker']/class[@name='ColorPreference']/method[@name='getPresets' and count(parameter)=0]"
	[global::Android.Runtime.RegisterAttribute ("getPresets", "()[I", "GetGetPresetsHandler")]
	public virtual unsafe int[] GetPresets ()
	{
		const string __id = "getPresets.()[I";
		var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
		// Turns the returned Java int array into a managed int[] and releases the local reference
		// to it.
		return (int[]) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (int));
	}

	// Metadata.xml XPath method reference: path="/api/package[@name='com.syvizo.android.colorpicker']/class[@name='ColorPreference']/method[@name='onColorSelected' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='int']]"
	[global::Android.Runtime.RegisterAttribute ("onColorSelected", "(II)V", "GetOnColorSelected_IIHandler")]
	public virtual unsafe void OnColorSelected (int dialogId, int color)
	{
		// Both values cross as JNI ints, so no references need releasing. Virtual invocation lets
		// an override in a Java subclass run.
		const string __id = "onColorSelected.(II)V";
	
		var __args = stackalloc JniArgumentValue [2];
		__args [0] = new JniArgumentValue (dialogId);
		__args [1] = new JniArgumentValue (color);
		_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
	}

	// Metadata.xml XPath method reference: path="/api/package[@name='com.syvizo.android.colorpicker']/class[@name='ColorPreference']/method[@name='onDialogDismissed' and count(parameter)=1 and parameter[1][@type='int']]"
	[global::Android.Runtime.RegisterAttribute ("onDialogDismissed", "(I)V", "GetOnDialogDismissed_IHandler")]
	public virtual unsafe void OnDialogDismissed (int dialogId)
	{
		// The dialog id is passed through unchanged.
		const string __id = "onDialogDismissed.(I)V";
	
		var __args = stackalloc JniArgumentValue [1];
		__args [0] = new JniArgumentValue (dialogId);
		_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
	}

	// Metadata.xml XPath method reference: path="/api/package[@name='com.syvizo.android.colorpicker']/class[@name='ColorPreference']/method[@name='saveValue' and count(parameter)=1 and parameter[1][@type='int']]"
	[global::Android.Runtime.RegisterAttribute ("saveValue", "(I)V", "GetSaveValue_IHandler")]
	public virtual unsafe void SaveValue (int color)
	{
		// Forwards the color int to the Java saveValue method.
		const string __id = "saveValue.(I)V";
	
		var __args = stackalloc JniArgumentValue [1];
		__args [0] = new JniArgumentValue (color);
		_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
	}

	// Metadata.xml XPath method reference: path="/api/package[@name='com.syvizo.android.colorpicker']/class[@name='ColorPreference']/method[@name='setOnShowDialogListener' and count(parameter)=1 and parameter[1][@type='com.syvizo.android.colorpicker.ColorPreference.OnShowDialogListener']]"
	[global::Android.Runtime.RegisterAttribute ("setOnShowDialogListener", "(Lcom/syvizo/android/colorpicker/ColorPreference$OnShowDialogListener;)V", "GetSetOnShowDialogListener_Lcom_syvizo_android_colorpicker_ColorPreference_OnShowDialogListener_Handler")]
	public virtual unsafe void SetOnShowDialogListener (global::SyviZo.Android.ColorPicker.ColorPreference.IOnShowDialogListener listener)
	{
		const string __id = "setOnShowDialogListener.(Lcom/syvizo/android/colorpicker/ColorPreference$OnShowDialogListener;)V";
	
		var __args = stackalloc JniArgumentValue [1];
		// The ShowDialog event's remove path passes null here to detach its implementor.
		__args [0] = new JniArgumentValue ((listener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
		_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		// Keeps the listener alive until Java has taken its reference.
		GC.KeepAlive (listener);
	}

	// Metadata.xml XPath method reference: path="/api/package[@name='com.syvizo.android.colorpicker']/class[@name='ColorPreference']/method[@name='setPresets' and count(parameter)=1 and parameter[1][@type='int[]']]"
	[global::Android.Runtime.RegisterAttribute ("setPresets", "([I)V", "GetSetPresets_arrayIHandler")]
	public virtual unsafe void SetPresets (int[] presets)
	{
		const string __id = "setPresets.([I)V";
	
		var __args = stackalloc JniArgumentValue [1];
		// NewArray builds a new Java int array from presets, and that array is what the Java
		// method receives.
		var __a0 = JNIEnv.NewArray (presets);
		__args [0] = new JniArgumentValue (__a0);
		try {
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		} finally {
			// After the call, the Java array's contents are written back into presets, so any
			// change the Java method made to it is visible to the caller. The local reference is
			// then deleted so it is not held past this call.
			if (presets != null) {
				JNIEnv.CopyArray (__a0, presets);
				JNIEnv.DeleteLocalRef (__a0);
				GC.KeepAlive (presets);
			}
		}
	}

	/// <summary>
	/// Adding a handler keeps one implementor in weak_implementor_SetOnShowDialogListener, creating
	/// and registering a new one through SetOnShowDialogListener when none is held, then appends
	/// the handler. Removing takes the handler out and, once __IsEmpty reports no handlers left,
	/// clears the Java listener with null.
	/// </summary>
	public event global::System.EventHandler<ShowDialogEventArgs> ShowDialog {
		add {
			global::Java.Interop.EventHelper.AddEventHandler<global::SyviZo.Android.ColorPicker.ColorPreference.IOnShowDialogListener, global::SyviZo.Android.ColorPicker.ColorPreference.IOnShowDialogListenerImplementor>(
					ref weak_implementor_SetOnShowDialogListener,
					__CreateIOnShowDialogListenerImplementor,
					SetOnShowDialogListener,
					__h => __h.Handler += value);
		} remove {
			global::Java.Interop.EventHelper.RemoveEventHandler<global::SyviZo.Android.ColorPicker.ColorPreference.IOnShowDialogListener, global::SyviZo.Android.ColorPicker.ColorPreference.IOnShowDialogListenerImplementor>(
					ref weak_implementor_SetOnShowDialogListener,
					global::SyviZo.Android.ColorPicker.ColorPreference.IOnShowDialogListenerImplementor.__IsEmpty,
					v => SetOnShowDialogListener (null),
					__h => __h.Handler -= value);
		}
	}

	/// <summary>
	/// Passes this preference as sender, so ShowDialog handlers receive the ColorPreference as
	/// their sender argument.
	/// </summary>
	global::SyviZo.Android.ColorPicker.ColorPreference.IOnShowDialogListenerImplementor __CreateIOnShowDialogListenerImplementor ()
	{
		return new global::SyviZo.Android.ColorPicker.ColorPreference.IOnShowDialogListenerImplementor (this);
	}

	/// <summary>
	/// Delegate caches for the Java-to-managed callbacks. Each is built on its first lookup and
	/// reused afterwards.
	/// </summary>
	static Delegate? cb_getFragmentTag;
	static Delegate? cb_getPresets;
	static Delegate? cb_onColorSelected_II;
	static Delegate? cb_onDialogDismissed_I;
	static Delegate? cb_saveValue_I;
	static Delegate? cb_setOnShowDialogListener_Lcom_syvizo_android_colorpicker_ColorPreference_OnShowDialogListener_;
	static Delegate? cb_setPresets_arrayI;
#pragma warning disable 0169
	/// <summary>
	/// Wraps n_GetFragmentTag with JNINativeWrapper on its first request and returns the cached
	/// delegate after that.
	/// </summary>
	static Delegate GetGetFragmentTagHandler ()
	{
		if (cb_getFragmentTag == null)
			cb_getFragmentTag = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetFragmentTag);
		return cb_getFragmentTag;
	}

	/// <summary>
	/// Resolves the managed peer without taking ownership of Java's reference, reads the virtual
	/// FragmentTag so a managed override answers, and returns a new Java string reference.
	/// </summary>
	static IntPtr n_GetFragmentTag (IntPtr jnienv, IntPtr native__this)
	{
		global::SyviZo.Android.ColorPicker.ColorPreference __this = global::Java.Lang.Object.GetObject<global::SyviZo.Android.ColorPicker.ColorPreference> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
		return JNIEnv.NewString (__this.FragmentTag);
	}

	static Delegate GetGetPresetsHandler ()
	{
		if (cb_getPresets == null)
			cb_getPresets = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetPresets);
		return cb_getPresets;
	}

	static IntPtr n_GetPresets (IntPtr jnienv, IntPtr native__this)
	{
		global::SyviZo.Android.ColorPicker.ColorPreference __this = global::Java.Lang.Object.GetObject<global::SyviZo.Android.ColorPicker.ColorPreference> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
		// The managed result is turned into a new Java array for the caller.
		return JNIEnv.NewArray (__this.GetPresets ());
	}

	static Delegate GetOnColorSelected_IIHandler ()
	{
		if (cb_onColorSelected_II == null)
			cb_onColorSelected_II = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int, int>) n_OnColorSelected_II);
		return cb_onColorSelected_II;
	}

	static void n_OnColorSelected_II (IntPtr jnienv, IntPtr native__this, int dialogId, int color)
	{
		global::SyviZo.Android.ColorPicker.ColorPreference __this = global::Java.Lang.Object.GetObject<global::SyviZo.Android.ColorPicker.ColorPreference> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
		// Forwards to the virtual method, so a managed subclass receives color selections made on
		// the Java side.
		__this.OnColorSelected (dialogId, color);
	}

	static Delegate GetOnDialogDismissed_IHandler ()
	{
		if (cb_onDialogDismissed_I == null)
			cb_onDialogDismissed_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_OnDialogDismissed_I);
		return cb_onDialogDismissed_I;
	}

	static void n_OnDialogDismissed_I (IntPtr jnienv, IntPtr native__this, int dialogId)
	{
		global::SyviZo.Android.ColorPicker.ColorPreference __this = global::Java.Lang.Object.GetObject<global::SyviZo.Android.ColorPicker.ColorPreference> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
		// Routes the Java dismissal callback to the managed virtual method.
		__this.OnDialogDismissed (dialogId);
	}

	static Delegate GetSaveValue_IHandler ()
	{
		if (cb_saveValue_I == null)
			cb_saveValue_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_SaveValue_I);
		return cb_saveValue_I;
	}

	static void n_SaveValue_I (IntPtr jnienv, IntPtr native__this, int color)
	{
		global::SyviZo.Android.ColorPicker.ColorPreference __this = global::Java.Lang.Object.GetObject<global::SyviZo.Android.ColorPicker.ColorPreference> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
		// Routes a Java saveValue call to the managed virtual method.
		__this.SaveValue (color);
	}

	static Delegate GetSetOnShowDialogListener_Lcom_syvizo_android_colorpicker_ColorPreference_OnShowDialogListener_Handler ()
	{
		if (cb_setOnShowDialogListener_Lcom_syvizo_android_colorpicker_ColorPreference_OnShowDialogListener_ == null)
			cb_setOnShowDialogListener_Lcom_syvizo_android_colorpicker_ColorPreference_OnShowDialogListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetOnShowDialogListener_Lcom_syvizo_android_colorpicker_ColorPreference_OnShowDialogListener_);
		return cb_setOnShowDialogListener_Lcom_syvizo_android_colorpicker_ColorPreference_OnShowDialogListener_;
	}

	static void n_SetOnShowDialogListener_Lcom_syvizo_android_colorpicker_ColorPreference_OnShowDialogListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_listener)
	{
		global::SyviZo.Android.ColorPicker.ColorPreference __this = global::Java.Lang.Object.GetObject<global::SyviZo.Android.ColorPicker.ColorPreference> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
		// A listener implemented purely in Java comes back wrapped in
		// IOnShowDialogListenerInvoker, the type named in the interface's Register attribute.
		global::SyviZo.Android.ColorPicker.ColorPreference.IOnShowDialogListener? listener = global::Java.Lang.Object.GetObject<global::SyviZo.Android.ColorPicker.ColorPreference.IOnShowDialogListener> (native_listener, JniHandleOwnership.DoNotTransfer)!;
		__this.SetOnShowDialogListener (listener);
	}

	static Delegate GetSetPresets_arrayIHandler ()
	{
		if (cb_setPresets_arrayI == null)
			cb_setPresets_arrayI = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetPresets_arrayI);
		return cb_setPresets_arrayI;
	}

	static void n_SetPresets_arrayI (IntPtr jnienv, IntPtr native__this, IntPtr native_presets)
	{
		global::SyviZo.Android.ColorPicker.ColorPreference __this = global::Java.Lang.Object.GetObject<global::SyviZo.Android.ColorPicker.ColorPreference> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
		// Reads the Java array into a managed one. After the managed SetPresets call, the managed
		// contents are copied back, so changes made by a managed override reach the Java caller's
		// array.
		int[]? presets = (int[]?) JNIEnv.GetArray (native_presets, JniHandleOwnership.DoNotTransfer, typeof (int));
		__this.SetPresets (presets!);
		if (presets != null)
			JNIEnv.CopyArray (presets, native_presets);
	}
#pragma warning restore 0169

	/// <summary>
	/// Weak reference to the ShowDialog implementor, shared by the event's add and remove paths.
	/// This field alone does not keep the implementor alive.
	/// </summary>
	WeakReference? weak_implementor_SetOnShowDialogListener;

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.syvizo.android.colorpicker']/class[@name='ColorPreference']/interface[@name='ColorPreference.OnShowDialogListener']"
	[Register ("com/syvizo/android/colorpicker/ColorPreference$OnShowDialogListener", "", "SyviZo.Android.ColorPicker.ColorPreference/IOnShowDialogListenerInvoker")]
	public interface IOnShowDialogListener : IJavaObject, IDisposable, IJavaPeerable {
		/// <summary>
		/// Names the invoker handler that carries Java calls to managed implementations of this
		/// method.
		/// </summary>
		[Register ("onShowColorPickerDialog", "(Ljava/lang/String;I)V", "GetOnShowColorPickerDialog_Ljava_lang_String_IHandler:SyviZo.Android.ColorPicker.ColorPreference/IOnShowDialogListenerInvoker, SyviZo.ColorPicker")]
		void OnShowColorPickerDialog (string? title, int currentColor);
	}

	/// <summary>
	/// Java-visible listener object whose Java class is registered as the "mono/..." name. Each
	/// onShowColorPickerDialog call from Java raises the ShowDialog handlers.
	/// </summary>
	[global::Android.Runtime.RegisterAttribute ("mono/com/syvizo/android/colorpicker/ColorPreference_OnShowDialogListenerImplementor")]
	internal sealed class IOnShowDialogListenerImplementor : global::Java.Lang.Object, global::SyviZo.Android.ColorPicker.ColorPreference.IOnShowDialogListener {
		object sender;

		/// <summary>
		/// StartCreateInstance creates the Java instance and FinishCreateInstance runs its
		/// no-argument constructor. sender is stored afterwards for the event arguments.
		/// </summary>
		public IOnShowDialogListenerImplementor (object sender)
			: base (
				global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/com/syvizo/android/colorpicker/ColorPreference_OnShowDialogListenerImplementor", "()V"),
				JniHandleOwnership.TransferLocalRef)
		{
			global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
			this.sender = sender;
		}

#pragma warning disable 0649
		/// <summary>
		/// Multicast delegate that the ShowDialog event adds to and removes from.
		/// </summary>
		public EventHandler<global::SyviZo.Android.ColorPicker.ColorPreference.ShowDialogEventArgs>? Handler;
#pragma warning restore 0649

		public void OnShowColorPickerDialog (string? title, int currentColor)
		{
			// Reading Handler once into a local means a handler removed between the null check and
			// the call cannot cause a null invocation. Each call builds fresh ShowDialogEventArgs;
			// for example, title "Accent" and currentColor 0 reach every handler as Title and
			// CurrentColor.
			var __h = Handler;
			if (__h != null)
				__h (sender, new global::SyviZo.Android.ColorPicker.ColorPreference.ShowDialogEventArgs (title, currentColor));
		}

		/// <summary>
		/// True when no handlers remain. The event's remove path uses this to decide whether to
		/// clear the Java listener.
		/// </summary>
		internal static bool __IsEmpty (global::SyviZo.Android.ColorPicker.ColorPreference.IOnShowDialogListenerImplementor value)
		{
			return value.Handler == null;
		}
	}

	/// <summary>
	/// Lets managed code call a Java object that implements OnShowDialogListener through the
	/// managed interface.
	/// </summary>
	[global::Android.Runtime.Register ("com/syvizo/android/colorpicker/ColorPreference$OnShowDialogListener", DoNotGenerateAcw=true)]
	internal class IOnShowDialogListenerInvoker : global::Java.Lang.Object, global::SyviZo.Android.ColorPicker.ColorPreference.IOnShowDialogListener {
		/// <summary>
		/// JNI handle of the interface class, used by Validate to check incoming handles.
		/// </summary>
		static new IntPtr java_class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Returns the wrapped object's own runtime class rather than the interface class.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Global reference to the wrapped object's runtime Java class. It is created in the
		/// constructor, used for method-ID lookup, and released in Dispose.
		/// </summary>
		IntPtr class_ref;

		public static new global::SyviZo.Android.ColorPicker.ColorPreference.IOnShowDialogListener? GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::SyviZo.Android.ColorPicker.ColorPreference.IOnShowDialogListener> (handle, transfer);
		}

		/// <summary>
		/// Runs before the base constructor takes the handle. It throws InvalidCastException,
		/// naming the object's real Java class, when that class does not implement the interface.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.syvizo.android.colorpicker.ColorPreference.OnShowDialogListener"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// Zeroing class_ref after the delete makes a second Dispose skip deleting it again.
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IOnShowDialogListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// The class comes back as a local reference, which is valid only for the current JNI
			// frame. It is promoted to a global reference so later calls can use it, and the local
			// one is then deleted.
			IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		static Delegate? cb_onShowColorPickerDialog_Ljava_lang_String_I;
#pragma warning disable 0169
		/// <summary>
		/// Supplies the callback Java uses when it calls onShowColorPickerDialog on a managed
		/// implementation of the interface.
		/// </summary>
		static Delegate GetOnShowColorPickerDialog_Ljava_lang_String_IHandler ()
		{
			if (cb_onShowColorPickerDialog_Ljava_lang_String_I == null)
				cb_onShowColorPickerDialog_Ljava_lang_String_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, int>) n_OnShowColorPickerDialog_Ljava_lang_String_I);
			return cb_onShowColorPickerDialog_Ljava_lang_String_I;
		}

		static void n_OnShowColorPickerDialog_Ljava_lang_String_I (IntPtr jnienv, IntPtr native__this, IntPtr native_title, int currentColor)
		{
			global::SyviZo.Android.ColorPicker.ColorPreference.IOnShowDialogListener __this = global::Java.Lang.Object.GetObject<global::SyviZo.Android.ColorPicker.ColorPreference.IOnShowDialogListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Converts the Java title into a managed string before calling the interface method on
			// the resolved peer.
			string? title = JNIEnv.GetString (native_title, JniHandleOwnership.DoNotTransfer);
			__this.OnShowColorPickerDialog (title!, currentColor);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID looked up against this object's class_ref on the first call and reused on
		/// every later call.
		/// </summary>
		IntPtr id_onShowColorPickerDialog_Ljava_lang_String_I;
		public unsafe void OnShowColorPickerDialog (string? title, int currentColor)
		{
			if (id_onShowColorPickerDialog_Ljava_lang_String_I == IntPtr.Zero)
				id_onShowColorPickerDialog_Ljava_lang_String_I = JNIEnv.GetMethodID (class_ref, "onShowColorPickerDialog", "(Ljava/lang/String;I)V");
			// The Java copy of title is a local reference. It is deleted after the call so that
			// repeated calls do not pile up local references.
			IntPtr native_title = JNIEnv.NewString (title);
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (native_title);
			__args [1] = new JValue (currentColor);
			JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_onShowColorPickerDialog_Ljava_lang_String_I, __args);
			JNIEnv.DeleteLocalRef (native_title);
		}

		/// <summary>
		/// Peer members for the listener interface class, used by java_class_ref and the
		/// JniPeerMembers override.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/syvizo/android/colorpicker/ColorPreference$OnShowDialogListener", typeof (IOnShowDialogListenerInvoker));
	}

	/// <summary>
	/// Carries the title and current color from an onShowColorPickerDialog call to ShowDialog
	/// handlers. Both values are set only in the constructor, and Title may be null.
	/// </summary>
	public class ShowDialogEventArgs : global::System.EventArgs {
		public ShowDialogEventArgs (string? title, int currentColor)
		{
			this.title = title;
			this.currentColor = currentColor;
		}
		string? title;
		public string? Title {
			get { return title; }
		}

		int currentColor;
		public int CurrentColor {
			get { return currentColor; }
		}
	}
}
}
