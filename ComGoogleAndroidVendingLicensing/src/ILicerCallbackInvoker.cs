/*
 * Lets .NET code call a Java object's LicerCallback methods, and lets Java calls reach a managed
 * ILicerCallback. The constructor runs Validate on the handle before the base takes it. It then
 * keeps the object's runtime class as a global reference in class_ref. Each outbound method looks
 * up its method ID once, against class_ref. It then wraps the string as a Java local reference,
 * makes the void call and deletes that reference. Each inbound n_ handler resolves the managed
 * target and string and forwards the call. Dispose frees class_ref before the base disposes.
 */
#pragma warning disable 1591

using System;
using Android.Runtime;

namespace Com.Google.Android.Vending.Licensing {
	[global::Android.Runtime.Register ("com/google/android/vending/licensing/LicerCallback", DoNotGenerateAcw=true)]
	internal class ILicerCallbackInvoker : global::Java.Lang.Object, ILicerCallback {

		/// <summary>
		/// Reports the object's own runtime class held in class_ref, not the interface class in
		/// java_class_ref, so the base type works against the class the object really has.
		/// </summary>
		protected override global::System.IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (ILicerCallbackInvoker); }
		}

		/// <summary>
		/// Hides the base GetObject so callers get the managed peer typed as ILicerCallback;
		/// transfer says who owns the handle's reference afterwards.
		/// </summary>
		public static new ILicerCallback? GetObject (global::System.IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<ILicerCallback> (handle, transfer);
		}

		/// <summary>
		/// Runs inside the base-constructor argument, so a handle of the wrong Java type throws
		/// InvalidCastException, naming both classes, before any wrapper state is built.
		/// </summary>
		static global::System.IntPtr Validate (global::System.IntPtr handle)
		{
			if (!global::Android.Runtime.JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new global::System.InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						global::Android.Runtime.JNIEnv.GetClassNameFromInstance (handle), "com.google.android.vending.licensing.LicerCallback"));
			return handle;
		}

		/// <summary>
		/// Zeroing class_ref after deleting it makes a second Dispose skip the delete instead of
		/// freeing the same global reference twice.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != global::System.IntPtr.Zero)
				global::Android.Runtime.JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = global::System.IntPtr.Zero;
			base.Dispose (disposing);
		}

		public ILicerCallbackInvoker (System.IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{			
			// GetObjectClass returns a local reference that is valid only for the current JNI
			// frame, so it is promoted to a global one and the local is freed at once.
			var __c = global::Android.Runtime.JNIEnv.GetObjectClass (Handle);
			class_ref = global::Android.Runtime.JNIEnv.NewGlobalRef (__c);
			global::Android.Runtime.JNIEnv.DeleteLocalRef (__c);
		}

		/// <summary>
		/// Resolved once for the type when static fields initialise; only Validate uses it, for the
		/// instance check.
		/// </summary>
		static global::System.IntPtr java_class_ref = global::Android.Runtime.JNIEnv.FindClass ("com/google/android/vending/licensing/LicerCallback");

		global::System.IntPtr class_ref;
		
		/// <summary>
		/// Holds the wrapped handler so that every request returns the same delegate and it stays
		/// reachable while Java may call it.
		/// </summary>
		static global::System.Delegate? cb_LicerActive_Ljava_lang_String_;
#pragma warning disable 0169
		/// <summary>
		/// Wraps n_LicerActive with JNINativeWrapper on first request only; later requests return
		/// the cached delegate.
		/// </summary>
		static global::System.Delegate GetLicerActive_Ljava_lang_String_Handler ()
		{
			if (cb_LicerActive_Ljava_lang_String_ == null)
				cb_LicerActive_Ljava_lang_String_ = global::Android.Runtime.JNINativeWrapper.CreateDelegate ((global::System.Action<IntPtr, IntPtr, IntPtr>) n_LicerActive_Ljava_lang_String_);
			return cb_LicerActive_Ljava_lang_String_;
		}

		/// <summary>
		/// Entry for a Java call into a managed implementation: DoNotTransfer leaves both
		/// references owned by the JNI call, and the null-forgiving operators assume Java passed
		/// non-null values.
		/// </summary>
		static void n_LicerActive_Ljava_lang_String_ (global::System.IntPtr jnienv, global::System.IntPtr native__this, global::System.IntPtr native_p0)
		{
			ILicerCallback __this = global::Java.Lang.Object.GetObject<ILicerCallback> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			string p0 = global::Android.Runtime.JNIEnv.GetString (native_p0, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			__this.LicerActive (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Per-instance cache; IntPtr.Zero means the method ID has not been looked up yet.
		/// </summary>
		IntPtr id_LicerActive_Ljava_lang_String_;
		public unsafe void LicerActive (string? p0)
		{
			if (id_LicerActive_Ljava_lang_String_ == IntPtr.Zero)
				id_LicerActive_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "LicerActive", "(Ljava/lang/String;)V");
			// The local reference made here is deleted after the call, so repeated calls do not
			// fill the JNI local reference table.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			// One JValue per Java parameter, on the stack, so nothing needs freeing after the
			// call.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (native_p0);
			JNIEnv.CallVoidMethod  (Handle, id_LicerActive_Ljava_lang_String_, __args);
			JNIEnv.DeleteLocalRef (native_p0);
		}

		static global::System.Delegate? cb_licerErr_Ljava_lang_String_I;
#pragma warning disable 0169
		static global::System.Delegate GetLicerErr_Ljava_lang_String_IHandler ()
		{
			if (cb_licerErr_Ljava_lang_String_I == null)
				cb_licerErr_Ljava_lang_String_I = global::Android.Runtime.JNINativeWrapper.CreateDelegate ((global::System.Action<IntPtr, IntPtr, IntPtr, int>) n_LicerErr_Ljava_lang_String_I);
			return cb_licerErr_Ljava_lang_String_I;
		}

		/// <summary>
		/// Same forwarding as n_LicerActive_Ljava_lang_String_, with the int arriving as a plain
		/// value that needs no conversion.
		/// </summary>
		static void n_LicerErr_Ljava_lang_String_I (global::System.IntPtr jnienv, global::System.IntPtr native__this, global::System.IntPtr native_p0, int p1)
		{
			ILicerCallback __this = global::Java.Lang.Object.GetObject<ILicerCallback> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			string p0 = global::Android.Runtime.JNIEnv.GetString (native_p0, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			__this.LicerErr (p0, p1);
		}
#pragma warning restore 0169

		IntPtr id_licerErr_Ljava_lang_String_I;
		/// <summary>
		/// Only the string becomes a Java reference and is deleted after the call; the int is
		/// copied into its JValue by value.
		/// </summary>
		public unsafe void LicerErr (string? p0, int p1)
		{
			if (id_licerErr_Ljava_lang_String_I == IntPtr.Zero)
				id_licerErr_Ljava_lang_String_I = JNIEnv.GetMethodID (class_ref, "licerErr", "(Ljava/lang/String;I)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (native_p0);
			__args [1] = new JValue (p1);
			JNIEnv.CallVoidMethod  (Handle, id_licerErr_Ljava_lang_String_I, __args);
			JNIEnv.DeleteLocalRef (native_p0);
		}

		static global::System.Delegate? cb_licerNok_Ljava_lang_String_I;
#pragma warning disable 0169
		static global::System.Delegate GetLicerNok_Ljava_lang_String_IHandler ()
		{
			if (cb_licerNok_Ljava_lang_String_I == null)
				cb_licerNok_Ljava_lang_String_I = global::Android.Runtime.JNINativeWrapper.CreateDelegate ((global::System.Action<IntPtr, IntPtr, IntPtr, int>) n_LicerNok_Ljava_lang_String_I);
			return cb_licerNok_Ljava_lang_String_I;
		}

		/// <summary>
		/// Forwards a Java licerNok call with its string and int to the managed LicerNok.
		/// </summary>
		static void n_LicerNok_Ljava_lang_String_I (global::System.IntPtr jnienv, global::System.IntPtr native__this, global::System.IntPtr native_p0, int p1)
		{
			ILicerCallback __this = global::Java.Lang.Object.GetObject<ILicerCallback> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			string p0 = global::Android.Runtime.JNIEnv.GetString (native_p0, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			__this.LicerNok (p0, p1);
		}
#pragma warning restore 0169

		IntPtr id_licerNok_Ljava_lang_String_I;
		/// <summary>
		/// Same call pattern as LicerErr, against the Java method licerNok.
		/// </summary>
		public unsafe void LicerNok (string? p0, int p1)
		{
			if (id_licerNok_Ljava_lang_String_I == IntPtr.Zero)
				id_licerNok_Ljava_lang_String_I = JNIEnv.GetMethodID (class_ref, "licerNok", "(Ljava/lang/String;I)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (native_p0);
			__args [1] = new JValue (p1);
			JNIEnv.CallVoidMethod  (Handle, id_licerNok_Ljava_lang_String_I, __args);
			JNIEnv.DeleteLocalRef (native_p0);
		}

		static global::System.Delegate? cb_licerOk_Ljava_lang_String_I;
#pragma warning disable 0169
		static global::System.Delegate GetLicerOk_Ljava_lang_String_IHandler ()
		{
			if (cb_licerOk_Ljava_lang_String_I == null)
				cb_licerOk_Ljava_lang_String_I = global::Android.Runtime.JNINativeWrapper.CreateDelegate ((global::System.Action<IntPtr, IntPtr, IntPtr, int>) n_LicerOk_Ljava_lang_String_I);
			return cb_licerOk_Ljava_lang_String_I;
		}

		/// <summary>
		/// Forwards a Java licerOk call with its string and int to the managed LicerOk.
		/// </summary>
		static void n_LicerOk_Ljava_lang_String_I (global::System.IntPtr jnienv, global::System.IntPtr native__this, global::System.IntPtr native_p0, int p1)
		{
			ILicerCallback __this = global::Java.Lang.Object.GetObject<ILicerCallback> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			string p0 = global::Android.Runtime.JNIEnv.GetString (native_p0, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			__this.LicerOk (p0, p1);
		}
#pragma warning restore 0169

		IntPtr id_licerOk_Ljava_lang_String_I;
		/// <summary>
		/// Same call pattern as LicerErr, against the Java method licerOk; the single string local
		/// reference is freed once CallVoidMethod returns.
		/// </summary>
		public unsafe void LicerOk (string? p0, int p1)
		{
			if (id_licerOk_Ljava_lang_String_I == IntPtr.Zero)
				id_licerOk_Ljava_lang_String_I = JNIEnv.GetMethodID (class_ref, "licerOk", "(Ljava/lang/String;I)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (native_p0);
			__args [1] = new JValue (p1);
			JNIEnv.CallVoidMethod  (Handle, id_licerOk_Ljava_lang_String_I, __args);
			JNIEnv.DeleteLocalRef (native_p0);
		}

	}
}
