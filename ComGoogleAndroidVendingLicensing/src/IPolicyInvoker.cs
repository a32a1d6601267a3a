/*
 * Lets .NET call a Java Policy's allowAccess and processServerResponse methods, and routes those
 * calls from Java to a managed IPolicy. It uses the same set-up as the other invokers: type check
 * in Validate, a global runtime-class reference in class_ref, and release in Dispose. AllowAccess
 * wraps its string, reads a JNI boolean back and frees the string. ProcessServerResponse passes an
 * int and an existing ResponseData peer, so it creates no reference that needs freeing.
 */
#pragma warning disable 1591

using System;
using Android.Runtime;

namespace Com.Google.Android.Vending.Licensing {
	[global::Android.Runtime.Register ("com/google/android/vending/licensing/Policy", DoNotGenerateAcw=true)]
	internal class IPolicyInvoker : global::Java.Lang.Object, IPolicy {

		/// <summary>
		/// Uses the instance's runtime class from class_ref rather than the static Policy class
		/// reference.
		/// </summary>
		protected override global::System.IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (IPolicyInvoker); }
		}

		public static new IPolicy? GetObject (global::System.IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<IPolicy> (handle, transfer);
		}

		/// <summary>
		/// Throws InvalidCastException before construction completes when the handle is not a Java
		/// Policy instance.
		/// </summary>
		static global::System.IntPtr Validate (global::System.IntPtr handle)
		{
			if (!global::Android.Runtime.JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new global::System.InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						global::Android.Runtime.JNIEnv.GetClassNameFromInstance (handle), "com.google.android.vending.licensing.Policy"));
			return handle;
		}

		/// <summary>
		/// Deletes the global reference only while it is non-zero, then zeroes it, making repeated
		/// disposal harmless here.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != global::System.IntPtr.Zero)
				global::Android.Runtime.JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = global::System.IntPtr.Zero;
			base.Dispose (disposing);
		}

		/// <summary>
		/// Turns the local class reference into a global one for class_ref and releases the local
		/// right away.
		/// </summary>
		public IPolicyInvoker (System.IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{			
			var __c = global::Android.Runtime.JNIEnv.GetObjectClass (Handle);
			class_ref = global::Android.Runtime.JNIEnv.NewGlobalRef (__c);
			global::Android.Runtime.JNIEnv.DeleteLocalRef (__c);
		}

		static global::System.IntPtr java_class_ref = global::Android.Runtime.JNIEnv.FindClass ("com/google/android/vending/licensing/Policy");

		global::System.IntPtr class_ref;
		
		static global::System.Delegate? cb_allowAccess_Ljava_lang_String_;
#pragma warning disable 0169
		static global::System.Delegate GetAllowAccess_Ljava_lang_String_Handler ()
		{
			if (cb_allowAccess_Ljava_lang_String_ == null)
				cb_allowAccess_Ljava_lang_String_ = global::Android.Runtime.JNINativeWrapper.CreateDelegate ((global::System.Func<IntPtr, IntPtr, IntPtr, bool>) n_AllowAccess_Ljava_lang_String_);
			return cb_allowAccess_Ljava_lang_String_;
		}

		/// <summary>
		/// The boolean result goes straight back to Java with no conversion; the string argument is
		/// borrowed without taking ownership.
		/// </summary>
		static bool n_AllowAccess_Ljava_lang_String_ (global::System.IntPtr jnienv, global::System.IntPtr native__this, global::System.IntPtr native_p0)
		{
			IPolicy __this = global::Java.Lang.Object.GetObject<IPolicy> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			string p0 = global::Android.Runtime.JNIEnv.GetString (native_p0, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			bool __ret = __this.AllowAccess (p0);
			return __ret;
		}
#pragma warning restore 0169

		IntPtr id_allowAccess_Ljava_lang_String_;
		public unsafe bool AllowAccess (string? p0)
		{
			// Looks up allowAccess once per instance, with signature String to boolean.
			if (id_allowAccess_Ljava_lang_String_ == IntPtr.Zero)
				id_allowAccess_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "allowAccess", "(Ljava/lang/String;)Z");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (native_p0);
			bool __ret = JNIEnv.CallBooleanMethod  (Handle, id_allowAccess_Ljava_lang_String_, __args);
			JNIEnv.DeleteLocalRef (native_p0);
			return __ret;
		}

		static global::System.Delegate? cb_processServerResponse_ILcom_google_android_vending_licensing_ResponseData_;
#pragma warning disable 0169
		static global::System.Delegate GetProcessServerResponse_ILcom_google_android_vending_licensing_ResponseData_Handler ()
		{
			if (cb_processServerResponse_ILcom_google_android_vending_licensing_ResponseData_ == null)
				cb_processServerResponse_ILcom_google_android_vending_licensing_ResponseData_ = global::Android.Runtime.JNINativeWrapper.CreateDelegate ((global::System.Action<IntPtr, IntPtr, int, IntPtr>) n_ProcessServerResponse_ILcom_google_android_vending_licensing_ResponseData_);
			return cb_processServerResponse_ILcom_google_android_vending_licensing_ResponseData_;
		}

		/// <summary>
		/// The int arrives by value; the ResponseData peer is resolved through GetObject without
		/// taking over Java's reference.
		/// </summary>
		static void n_ProcessServerResponse_ILcom_google_android_vending_licensing_ResponseData_ (global::System.IntPtr jnienv, global::System.IntPtr native__this, int p0, global::System.IntPtr native_p1)
		{
			IPolicy __this = global::Java.Lang.Object.GetObject<IPolicy> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			ResponseData p1 = global::Java.Lang.Object.GetObject<ResponseData> (native_p1, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			__this.ProcessServerResponse (p0, p1);
		}
#pragma warning restore 0169

		IntPtr id_processServerResponse_ILcom_google_android_vending_licensing_ResponseData_;
		/// <summary>
		/// Nothing is deleted afterwards, because JValue is built from the existing ResponseData
		/// object and no new local reference is created here.
		/// </summary>
		public unsafe void ProcessServerResponse (int p0, ResponseData? p1)
		{
			if (id_processServerResponse_ILcom_google_android_vending_licensing_ResponseData_ == IntPtr.Zero)
				id_processServerResponse_ILcom_google_android_vending_licensing_ResponseData_ = JNIEnv.GetMethodID (class_ref, "processServerResponse", "(ILcom/google/android/vending/licensing/ResponseData;)V");
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			JNIEnv.CallVoidMethod  (Handle, id_processServerResponse_ILcom_google_android_vending_licensing_ResponseData_, __args);
		}

	}
}
