#pragma warning disable 1591

using System;
using Android.Runtime;

namespace Com.Google.Android.Vending.Licensing {
	[global::Android.Runtime.Register ("com/google/android/vending/licensing/Obfuscator", DoNotGenerateAcw=true)]
	internal class IObfuscatorInvoker : global::Java.Lang.Object, IObfuscator {

		/// <summary>
		/// Uses class_ref, the object's actual runtime class, rather than the interface class in
		/// java_class_ref.
		/// </summary>
		protected override global::System.IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (IObfuscatorInvoker); }
		}

		public static new IObfuscator? GetObject (global::System.IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<IObfuscator> (handle, transfer);
		}

		/// <summary>
		/// Checked before the base constructor stores the handle; a mismatch throws
		/// InvalidCastException, naming the object's real class.
		/// </summary>
		static global::System.IntPtr Validate (global::System.IntPtr handle)
		{
			if (!global::Android.Runtime.JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new global::System.InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						global::Android.Runtime.JNIEnv.GetClassNameFromInstance (handle), "com.google.android.vending.licensing.Obfuscator"));
			return handle;
		}

		/// <summary>
		/// Frees the global class reference once and zeroes it, so a repeated Dispose does nothing
		/// here before base.Dispose runs.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != global::System.IntPtr.Zero)
				global::Android.Runtime.JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = global::System.IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IObfuscatorInvoker (System.IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{			
			// Promotes the local class reference to a global one so class_ref stays valid across
			// later calls, and frees the local at once.
			var __c = global::Android.Runtime.JNIEnv.GetObjectClass (Handle);
			class_ref = global::Android.Runtime.JNIEnv.NewGlobalRef (__c);
			global::Android.Runtime.JNIEnv.DeleteLocalRef (__c);
		}

		static global::System.IntPtr java_class_ref = global::Android.Runtime.JNIEnv.FindClass ("com/google/android/vending/licensing/Obfuscator");

		global::System.IntPtr class_ref;
		
		static global::System.Delegate? cb_obfuscate_Ljava_lang_String_Ljava_lang_String_;
#pragma warning disable 0169
		static global::System.Delegate GetObfuscate_Ljava_lang_String_Ljava_lang_String_Handler ()
		{
			if (cb_obfuscate_Ljava_lang_String_Ljava_lang_String_ == null)
				cb_obfuscate_Ljava_lang_String_Ljava_lang_String_ = global::Android.Runtime.JNINativeWrapper.CreateDelegate ((global::System.Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_Obfuscate_Ljava_lang_String_Ljava_lang_String_);
			return cb_obfuscate_Ljava_lang_String_Ljava_lang_String_;
		}

		/// <summary>
		/// Both incoming strings are borrowed with DoNotTransfer; the managed result is returned as
		/// a fresh Java string through NewString.
		/// </summary>
		static IntPtr n_Obfuscate_Ljava_lang_String_Ljava_lang_String_ (global::System.IntPtr jnienv, global::System.IntPtr native__this, global::System.IntPtr native_p0, global::System.IntPtr native_p1)
		{
			IObfuscator __this = global::Java.Lang.Object.GetObject<IObfuscator> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			string p0 = global::Android.Runtime.JNIEnv.GetString (native_p0, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			string p1 = global::Android.Runtime.JNIEnv.GetString (native_p1, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			string? __ret = __this.Obfuscate (p0, p1);
			return JNIEnv.NewString (__ret);
		}
#pragma warning restore 0169

		IntPtr id_obfuscate_Ljava_lang_String_Ljava_lang_String_;
		public unsafe string? Obfuscate (string? p0, string? p1)
		{
			if (id_obfuscate_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
				id_obfuscate_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "obfuscate", "(Ljava/lang/String;Ljava/lang/String;)Ljava/lang/String;");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			IntPtr native_p1 = JNIEnv.NewString (p1);
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (native_p0);
			__args [1] = new JValue (native_p1);
			// TransferLocalRef lets GetString take over and free the local reference that
			// CallObjectMethod returned.
			string? __ret = JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_obfuscate_Ljava_lang_String_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
			// The two argument references are deleted only after the call and conversion are done,
			// because Java reads them during the call.
			JNIEnv.DeleteLocalRef (native_p0);
			JNIEnv.DeleteLocalRef (native_p1);
			return __ret;
		}

		static global::System.Delegate? cb_unobfuscate_Ljava_lang_String_Ljava_lang_String_;
#pragma warning disable 0169
		static global::System.Delegate GetUnobfuscate_Ljava_lang_String_Ljava_lang_String_Handler ()
		{
			if (cb_unobfuscate_Ljava_lang_String_Ljava_lang_String_ == null)
				cb_unobfuscate_Ljava_lang_String_Ljava_lang_String_ = global::Android.Runtime.JNINativeWrapper.CreateDelegate ((global::System.Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_Unobfuscate_Ljava_lang_String_Ljava_lang_String_);
			return cb_unobfuscate_Ljava_lang_String_Ljava_lang_String_;
		}

		static IntPtr n_Unobfuscate_Ljava_lang_String_Ljava_lang_String_ (global::System.IntPtr jnienv, global::System.IntPtr native__this, global::System.IntPtr native_p0, global::System.IntPtr native_p1)
		{
			IObfuscator __this = global::Java.Lang.Object.GetObject<IObfuscator> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			string p0 = global::Android.Runtime.JNIEnv.GetString (native_p0, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			string p1 = global::Android.Runtime.JNIEnv.GetString (native_p1, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			string? __ret = __this.Unobfuscate (p0, p1);
			return JNIEnv.NewString (__ret);
		}
#pragma warning restore 0169

		IntPtr id_unobfuscate_Ljava_lang_String_Ljava_lang_String_;
		public unsafe string? Unobfuscate (string? p0, string? p1)
		{
			if (id_unobfuscate_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
				id_unobfuscate_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "unobfuscate", "(Ljava/lang/String;Ljava/lang/String;)Ljava/lang/String;");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			IntPtr native_p1 = JNIEnv.NewString (p1);
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (native_p0);
			__args [1] = new JValue (native_p1);
			string? __ret = JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_unobfuscate_Ljava_lang_String_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
			JNIEnv.DeleteLocalRef (native_p0);
			JNIEnv.DeleteLocalRef (native_p1);
			return __ret;
		}

	}
}
