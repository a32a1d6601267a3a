/*
 * Wraps the Java StrictPolicy class, a licensing policy built with no arguments, and exposes
 * allowAccess and processServerResponse to managed code. Outbound calls use JNI method IDs cached
 * in static fields. For managed subclasses, a nonvirtual branch reaches the Java implementation
 * directly. The cb_/Get…Handler/n_ members handle the reverse direction, routing Java calls on a
 * subclass's Java object to the managed virtual methods. Unlike ServerManagedPolicy, it has no
 * getters for retry or validity values.
 */
using System;
using System.Runtime.CompilerServices;
using Android.Runtime;

namespace Com.Google.Android.Vending.Licensing
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.google.android.vending.licensing']/class[@name='StrictPolicy']"
	[global::Android.Runtime.Register ("com/google/android/vending/licensing/StrictPolicy", DoNotGenerateAcw=true)]
	public class StrictPolicy : global::Java.Lang.Object, global::Com.Google.Android.Vending.Licensing.IPolicy {
		/// <summary>
		/// Global class reference, filled lazily by FindClass and shared by every instance.
		/// </summary>
		internal static new IntPtr java_class_handle;
		internal static new IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/google/android/vending/licensing/StrictPolicy", ref java_class_handle);
			}
		}

		/// <summary>
		/// When GetType() differs from ThresholdType, the methods below call the Java StrictPolicy
		/// implementation nonvirtually through this class.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (StrictPolicy); }
		}

		/// <summary>
		/// The runtime uses this to wrap an existing Java object it hands over.
		/// </summary>
		protected StrictPolicy (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		static IntPtr id_ctor;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.google.android.vending.licensing']/class[@name='StrictPolicy']/constructor[@name='StrictPolicy' and count(parameter)=0]"
		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public StrictPolicy () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Already set when the Java side created the object first; the managed peer then
			// attaches without making a second Java instance.
			if (Handle != IntPtr.Zero)
				return;

			// A subclass gets an instance of its own generated Java type so its overrides receive
			// Java calls; the no-argument signature needs no argument array.
			if (GetType () != typeof (StrictPolicy)) {
				SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "()V"),
						JniHandleOwnership.TransferLocalRef);
				global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "()V");
				return;
			}

			if (id_ctor == IntPtr.Zero)
				id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
			// Only the exact StrictPolicy type reaches this point, so the cached constructor ID of
			// the bound Java class applies.
			SetHandle (
					global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor),
					JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
		}

		static Delegate cb_allowAccess_Ljava_lang_String_;
#pragma warning disable 0169
		/// <summary>
		/// Connector named in the Register attribute on AllowAccess. It creates the callback
		/// delegate once and keeps it reachable.
		/// </summary>
		static Delegate GetAllowAccess_Ljava_lang_String_Handler ()
		{
			if (cb_allowAccess_Ljava_lang_String_ == null)
				cb_allowAccess_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_AllowAccess_Ljava_lang_String_);
			return cb_allowAccess_Ljava_lang_String_;
		}

		/// <summary>
		/// Resolves the managed peer and the string without taking ownership of either reference,
		/// then calls AllowAccess virtually so an override answers.
		/// </summary>
		static bool n_AllowAccess_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Google.Android.Vending.Licensing.StrictPolicy __this = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Vending.Licensing.StrictPolicy> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			return __this.AllowAccess (p0);
		}
#pragma warning restore 0169

		static IntPtr id_allowAccess_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.vending.licensing']/class[@name='StrictPolicy']/method[@name='allowAccess' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("allowAccess", "(Ljava/lang/String;)Z", "GetAllowAccess_Ljava_lang_String_Handler")]
		public virtual unsafe bool AllowAccess (string p0)
		{
			if (id_allowAccess_Ljava_lang_String_ == IntPtr.Zero)
				id_allowAccess_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "allowAccess", "(Ljava/lang/String;)Z");
			// Local reference for the string argument. The finally block deletes it whether the
			// Java call returns or throws.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				bool __rm;
				// For a subclass, a virtual call could dispatch back through
				// n_AllowAccess_Ljava_lang_String_ into the override that called base. So the Java
				// StrictPolicy method is invoked nonvirtually, and its ID is looked up each time
				// on that branch.
				if (GetType () == ThresholdType)
					__rm = JNIEnv.CallBooleanMethod  (Handle, id_allowAccess_Ljava_lang_String_, __args);
				else
					__rm = JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "allowAccess", "(Ljava/lang/String;)Z"), __args);
				return __rm;
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		static Delegate cb_processServerResponse_ILcom_google_android_vending_licensing_ResponseData_;
#pragma warning disable 0169
		static Delegate GetProcessServerResponse_ILcom_google_android_vending_licensing_ResponseData_Handler ()
		{
			if (cb_processServerResponse_ILcom_google_android_vending_licensing_ResponseData_ == null)
				cb_processServerResponse_ILcom_google_android_vending_licensing_ResponseData_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int, IntPtr>) n_ProcessServerResponse_ILcom_google_android_vending_licensing_ResponseData_);
			return cb_processServerResponse_ILcom_google_android_vending_licensing_ResponseData_;
		}

		/// <summary>
		/// Java-to-managed entry for processServerResponse. ResponseData is wrapped with
		/// DoNotTransfer because the reference belongs to the JNI call frame.
		/// </summary>
		static void n_ProcessServerResponse_ILcom_google_android_vending_licensing_ResponseData_ (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
		{
			global::Com.Google.Android.Vending.Licensing.StrictPolicy __this = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Vending.Licensing.StrictPolicy> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Google.Android.Vending.Licensing.ResponseData p1 = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Vending.Licensing.ResponseData> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.ProcessServerResponse (p0, p1);
		}
#pragma warning restore 0169

		static IntPtr id_processServerResponse_ILcom_google_android_vending_licensing_ResponseData_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.vending.licensing']/class[@name='StrictPolicy']/method[@name='processServerResponse' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='com.google.android.vending.licensing.ResponseData']]"
		[Register ("processServerResponse", "(ILcom/google/android/vending/licensing/ResponseData;)V", "GetProcessServerResponse_ILcom_google_android_vending_licensing_ResponseData_Handler")]
		public virtual unsafe void ProcessServerResponse (int p0, global::Com.Google.Android.Vending.Licensing.ResponseData p1)
		{
			if (id_processServerResponse_ILcom_google_android_vending_licensing_ResponseData_ == IntPtr.Zero)
				id_processServerResponse_ILcom_google_android_vending_licensing_ResponseData_ = JNIEnv.GetMethodID (class_ref, "processServerResponse", "(ILcom/google/android/vending/licensing/ResponseData;)V");
			// Arguments sit on the stack only for the duration of the call.
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_processServerResponse_ILcom_google_android_vending_licensing_ResponseData_, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "processServerResponse", "(ILcom/google/android/vending/licensing/ResponseData;)V"), __args);
		}
		// This class implements the C# interface for the following Java interface: com.google.android.vending.licensing.Policy
		public static class InterfaceConsts {
			// The following are fields from: com.google.android.vending.licensing.Policy
			[global::Android.Runtime.Register ("LICENSED")]
			public const int Licensed = 256;

			/// <summary>
			/// These constants mirror the Java Policy fields by name. Being const, they are copied
			/// into callers at compile time.
			/// </summary>
			[global::Android.Runtime.Register ("NOT_LICENSED")]
			public const int NotLicensed = 561;

			[global::Android.Runtime.Register ("RETRY")]
			public const int Retry = 291;
		}

	}
}
