/*
 * Wraps a Java licensing policy object so managed code can create it, read its four long-valued
 * retry and validity getters, ask whether access is allowed, and pass it server responses. Each
 * outbound call looks up a JNI method ID once, caches it in a static field, and invokes the Java
 * method on the object's Handle. The cb_/Get…Handler/n_ groups work in the other direction. When a
 * managed subclass is exposed to Java, Java calls arrive in the n_ methods, which find the managed
 * peer and call its virtual member. The constructor sets Handle, and every other member calls
 * through it.
 */
using System;
using System.Runtime.CompilerServices;
using Android.Runtime;

namespace Com.Google.Android.Vending.Licensing
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.google.android.vending.licensing']/class[@name='ServerManagedPolicy']"
	[global::Android.Runtime.Register ("com/google/android/vending/licensing/ServerManagedPolicy", DoNotGenerateAcw=true)]
	public class ServerManagedPolicy : global::Java.Lang.Object, global::Com.Google.Android.Vending.Licensing.IPolicy {
		/// <summary>
		/// Global reference to the Java class. JNIEnv.FindClass fills it through the ref argument
		/// on first use and reuses it afterwards.
		/// </summary>
		internal static new IntPtr java_class_handle;
		internal static new IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/google/android/vending/licensing/ServerManagedPolicy", ref java_class_handle);
			}
		}

		/// <summary>
		/// ThresholdClass and ThresholdType set the boundary that every member below uses. When the
		/// runtime type equals ThresholdType, the Java method is called virtually; otherwise it is
		/// called nonvirtually on ThresholdClass.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (ServerManagedPolicy); }
		}

		/// <summary>
		/// The runtime uses this to wrap an existing Java object; transfer says whether the wrapper
		/// takes ownership of javaReference.
		/// </summary>
		protected ServerManagedPolicy (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		static IntPtr id_ctor_Landroid_content_Context_Lcom_google_android_vending_licensing_Obfuscator_;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.google.android.vending.licensing']/class[@name='ServerManagedPolicy']/constructor[@name='ServerManagedPolicy' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='com.google.android.vending.licensing.Obfuscator']]"
		[global::Android.Runtime.Register (".ctor", "(Landroid/content/Context;Lcom/google/android/vending/licensing/Obfuscator;)V", "")]
		public unsafe ServerManagedPolicy (global::Android.Content.Context p0, global::Com.Google.Android.Vending.Licensing.IObfuscator p1) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Handle is already set when the Java side created the object and this constructor
			// runs to attach the managed peer. Making another Java instance here would leave two
			// objects.
			if (Handle != IntPtr.Zero)
				return;

			// The two arguments are packed as JNI values on the stack; they only need to live
			// until FinishCreateInstance returns.
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			// A managed subclass is instantiated through the Java type generated for GetType(), so
			// Java calls on it can reach the subclass's overrides. For example, a subclass that
			// overrides AllowAccess gets a Java object whose allowAccess calls back into
			// n_AllowAccess_Ljava_lang_String_.
			if (GetType () != typeof (ServerManagedPolicy)) {
				SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "(Landroid/content/Context;Lcom/google/android/vending/licensing/Obfuscator;)V", __args),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, "(Landroid/content/Context;Lcom/google/android/vending/licensing/Obfuscator;)V", __args);
				return;
			}

			if (id_ctor_Landroid_content_Context_Lcom_google_android_vending_licensing_Obfuscator_ == IntPtr.Zero)
				id_ctor_Landroid_content_Context_Lcom_google_android_vending_licensing_Obfuscator_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Landroid/content/Context;Lcom/google/android/vending/licensing/Obfuscator;)V");
			// TransferLocalRef lets SetHandle take over the local reference returned by
			// StartCreateInstance, so no separate DeleteLocalRef is needed.
			SetHandle (
					global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor_Landroid_content_Context_Lcom_google_android_vending_licensing_Obfuscator_, __args),
					JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Landroid_content_Context_Lcom_google_android_vending_licensing_Obfuscator_, __args);
		}

		/// <summary>
		/// Delegate for the Java-to-managed getMaxRetries callback. It is created once and kept in
		/// this static field so it stays reachable while Java may call it.
		/// </summary>
		static Delegate cb_getMaxRetries;
#pragma warning disable 0169
		/// <summary>
		/// Named as the connector in the Register attribute on MaxRetries; the runtime calls it
		/// when binding native methods for a managed subclass.
		/// </summary>
		static Delegate GetGetMaxRetriesHandler ()
		{
			if (cb_getMaxRetries == null)
				cb_getMaxRetries = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, long>) n_GetMaxRetries);
			return cb_getMaxRetries;
		}

		/// <summary>
		/// Entry point for Java calls. It resolves the managed peer for native__this without taking
		/// ownership, then reads MaxRetries virtually so a managed override supplies the value.
		/// </summary>
		static long n_GetMaxRetries (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Google.Android.Vending.Licensing.ServerManagedPolicy __this = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Vending.Licensing.ServerManagedPolicy> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.MaxRetries;
		}
#pragma warning restore 0169

		static IntPtr id_getMaxRetries;
		/// <summary>
		/// Maps Java getMaxRetries()J to a long property; J in the signature is a 64-bit Java long,
		/// matching C# long.
		/// </summary>
		public virtual unsafe long MaxRetries {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.vending.licensing']/class[@name='ServerManagedPolicy']/method[@name='getMaxRetries' and count(parameter)=0]"
			[Register ("getMaxRetries", "()J", "GetGetMaxRetriesHandler")]
			get {
				if (id_getMaxRetries == IntPtr.Zero)
					id_getMaxRetries = JNIEnv.GetMethodID (class_ref, "getMaxRetries", "()J");
				// The nonvirtual branch serves subclasses. If a subclass override calls
				// base.MaxRetries, a virtual Java call would route back through n_GetMaxRetries
				// into that override and recurse, so the ServerManagedPolicy Java implementation
				// is called directly. On this branch the method ID is looked up on every call
				// rather than cached.
				if (GetType () == ThresholdType)
					return JNIEnv.CallLongMethod  (Handle, id_getMaxRetries);
				else
					return JNIEnv.CallNonvirtualLongMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getMaxRetries", "()J"));
			}
		}

		static Delegate cb_getRetryCount;
#pragma warning disable 0169
		static Delegate GetGetRetryCountHandler ()
		{
			if (cb_getRetryCount == null)
				cb_getRetryCount = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, long>) n_GetRetryCount);
			return cb_getRetryCount;
		}

		static long n_GetRetryCount (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Google.Android.Vending.Licensing.ServerManagedPolicy __this = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Vending.Licensing.ServerManagedPolicy> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.RetryCount;
		}
#pragma warning restore 0169

		static IntPtr id_getRetryCount;
		/// <summary>
		/// Same pattern as MaxRetries, binding Java getRetryCount()J.
		/// </summary>
		public virtual unsafe long RetryCount {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.vending.licensing']/class[@name='ServerManagedPolicy']/method[@name='getRetryCount' and count(parameter)=0]"
			[Register ("getRetryCount", "()J", "GetGetRetryCountHandler")]
			get {
				if (id_getRetryCount == IntPtr.Zero)
					id_getRetryCount = JNIEnv.GetMethodID (class_ref, "getRetryCount", "()J");
				if (GetType () == ThresholdType)
					return JNIEnv.CallLongMethod  (Handle, id_getRetryCount);
				else
					return JNIEnv.CallNonvirtualLongMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getRetryCount", "()J"));
			}
		}

		static Delegate cb_getRetryUntil;
#pragma warning disable 0169
		static Delegate GetGetRetryUntilHandler ()
		{
			if (cb_getRetryUntil == null)
				cb_getRetryUntil = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, long>) n_GetRetryUntil);
			return cb_getRetryUntil;
		}

		static long n_GetRetryUntil (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Google.Android.Vending.Licensing.ServerManagedPolicy __this = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Vending.Licensing.ServerManagedPolicy> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.RetryUntil;
		}
#pragma warning restore 0169

		static IntPtr id_getRetryUntil;
		/// <summary>
		/// Binds Java getRetryUntil()J with the same cached ID and virtual or nonvirtual split as
		/// the getters above.
		/// </summary>
		public virtual unsafe long RetryUntil {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.vending.licensing']/class[@name='ServerManagedPolicy']/method[@name='getRetryUntil' and count(parameter)=0]"
			[Register ("getRetryUntil", "()J", "GetGetRetryUntilHandler")]
			get {
				if (id_getRetryUntil == IntPtr.Zero)
					id_getRetryUntil = JNIEnv.GetMethodID (class_ref, "getRetryUntil", "()J");
				if (GetType () == ThresholdType)
					return JNIEnv.CallLongMethod  (Handle, id_getRetryUntil);
				else
					return JNIEnv.CallNonvirtualLongMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getRetryUntil", "()J"));
			}
		}

		static Delegate cb_getValidityTimestamp;
#pragma warning disable 0169
		static Delegate GetGetValidityTimestampHandler ()
		{
			if (cb_getValidityTimestamp == null)
				cb_getValidityTimestamp = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, long>) n_GetValidityTimestamp);
			return cb_getValidityTimestamp;
		}

		static long n_GetValidityTimestamp (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Google.Android.Vending.Licensing.ServerManagedPolicy __this = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Vending.Licensing.ServerManagedPolicy> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.ValidityTimestamp;
		}
#pragma warning restore 0169

		static IntPtr id_getValidityTimestamp;
		/// <summary>
		/// Binds Java getValidityTimestamp()J; the returned long is passed through unchanged.
		/// </summary>
		public virtual unsafe long ValidityTimestamp {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.vending.licensing']/class[@name='ServerManagedPolicy']/method[@name='getValidityTimestamp' and count(parameter)=0]"
			[Register ("getValidityTimestamp", "()J", "GetGetValidityTimestampHandler")]
			get {
				if (id_getValidityTimestamp == IntPtr.Zero)
					id_getValidityTimestamp = JNIEnv.GetMethodID (class_ref, "getValidityTimestamp", "()J");
				if (GetType () == ThresholdType)
					return JNIEnv.CallLongMethod  (Handle, id_getValidityTimestamp);
				else
					return JNIEnv.CallNonvirtualLongMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getValidityTimestamp", "()J"));
			}
		}

		/// <summary>
		/// Callback delegate for allowAccess, created on first request by its connector and then
		/// reused.
		/// </summary>
		static Delegate cb_allowAccess_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetAllowAccess_Ljava_lang_String_Handler ()
		{
			if (cb_allowAccess_Ljava_lang_String_ == null)
				cb_allowAccess_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_AllowAccess_Ljava_lang_String_);
			return cb_allowAccess_Ljava_lang_String_;
		}

		/// <summary>
		/// Java-to-managed entry for allowAccess. It converts the Java string argument without
		/// owning its reference and returns the managed result as the JNI boolean.
		/// </summary>
		static bool n_AllowAccess_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Google.Android.Vending.Licensing.ServerManagedPolicy __this = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Vending.Licensing.ServerManagedPolicy> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			return __this.AllowAccess (p0);
		}
#pragma warning restore 0169

		static IntPtr id_allowAccess_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.vending.licensing']/class[@name='ServerManagedPolicy']/method[@name='allowAccess' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("allowAccess", "(Ljava/lang/String;)Z", "GetAllowAccess_Ljava_lang_String_Handler")]
		public virtual unsafe bool AllowAccess (string p0)
		{
			if (id_allowAccess_Ljava_lang_String_ == IntPtr.Zero)
				id_allowAccess_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "allowAccess", "(Ljava/lang/String;)Z");
			// Creates a Java local reference for p0, which must be released after the call.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				bool __rm;
				// Same virtual or nonvirtual choice as in the getters, so a subclass calling
				// base.AllowAccess reaches the Java implementation rather than itself.
				if (GetType () == ThresholdType)
					__rm = JNIEnv.CallBooleanMethod  (Handle, id_allowAccess_Ljava_lang_String_, __args);
				else
					__rm = JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "allowAccess", "(Ljava/lang/String;)Z"), __args);
				return __rm;
			} finally {
				// Runs even when the Java call throws, so the string's local reference is never
				// left behind.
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
		/// Java-to-managed entry for processServerResponse. Both the peer and the ResponseData
		/// wrapper are looked up with DoNotTransfer because their local references belong to the
		/// calling JNI frame.
		/// </summary>
		static void n_ProcessServerResponse_ILcom_google_android_vending_licensing_ResponseData_ (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
		{
			global::Com.Google.Android.Vending.Licensing.ServerManagedPolicy __this = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Vending.Licensing.ServerManagedPolicy> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Google.Android.Vending.Licensing.ResponseData p1 = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Vending.Licensing.ResponseData> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.ProcessServerResponse (p0, p1);
		}
#pragma warning restore 0169

		static IntPtr id_processServerResponse_ILcom_google_android_vending_licensing_ResponseData_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.vending.licensing']/class[@name='ServerManagedPolicy']/method[@name='processServerResponse' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='com.google.android.vending.licensing.ResponseData']]"
		[Register ("processServerResponse", "(ILcom/google/android/vending/licensing/ResponseData;)V", "GetProcessServerResponse_ILcom_google_android_vending_licensing_ResponseData_Handler")]
		public virtual unsafe void ProcessServerResponse (int p0, global::Com.Google.Android.Vending.Licensing.ResponseData p1)
		{
			if (id_processServerResponse_ILcom_google_android_vending_licensing_ResponseData_ == IntPtr.Zero)
				id_processServerResponse_ILcom_google_android_vending_licensing_ResponseData_ = JNIEnv.GetMethodID (class_ref, "processServerResponse", "(ILcom/google/android/vending/licensing/ResponseData;)V");
			// The int goes across as is, and p1 as its Java object reference; the array lives only
			// for this call.
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			// No value comes back, so only the choice between virtual and nonvirtual dispatch
			// matters here, for the same recursion reason as in the getters.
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
			/// NotLicensed and Retry, like Licensed, are registered against the Java Policy field
			/// names. Because they are const, their values are built into calling code at compile
			/// time rather than read from Java.
			/// </summary>
			[global::Android.Runtime.Register ("NOT_LICENSED")]
			public const int NotLicensed = 561;

			[global::Android.Runtime.Register ("RETRY")]
			public const int Retry = 291;
		}

	}
}
