/*
 * Wraps the Java ValidationException so it can be created from managed code, with or without a
 * message, and handled as a Java.Lang.Exception. Both constructors follow the same steps. They
 * skip creation if a Java object already backs the instance, use the subclass's generated Java
 * type when GetType() is derived, and otherwise call the cached constructor ID of the bound class.
 */
using System;
using System.Runtime.CompilerServices;
using Android.Runtime;

namespace Com.Google.Android.Vending.Licensing
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.google.android.vending.licensing']/class[@name='ValidationException']"
	[global::Android.Runtime.Register ("com/google/android/vending/licensing/ValidationException", DoNotGenerateAcw=true)]
	public class ValidationException : global::Java.Lang.Exception {
		/// <summary>
		/// Global reference to the Java exception class, looked up once by FindClass.
		/// </summary>
		internal static new IntPtr java_class_handle;
		internal static new IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/google/android/vending/licensing/ValidationException", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (ValidationException); }
		}

		/// <summary>
		/// The runtime uses this to wrap an existing Java exception object.
		/// </summary>
		protected ValidationException (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		static IntPtr id_ctor;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.google.android.vending.licensing']/class[@name='ValidationException']/constructor[@name='ValidationException' and count(parameter)=0]"
		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public ValidationException () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Non-zero when the Java side created the object first, in which case no new Java
			// exception is made.
			if (Handle != IntPtr.Zero)
				return;

			if (GetType () != typeof (ValidationException)) {
				SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "()V"),
						JniHandleOwnership.TransferLocalRef);
				global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "()V");
				return;
			}

			// Looked up once, on the first direct construction of the exact type.
			if (id_ctor == IntPtr.Zero)
				id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
			SetHandle (
					global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor),
					JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
		}

		static IntPtr id_ctor_Ljava_lang_String_;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.google.android.vending.licensing']/class[@name='ValidationException']/constructor[@name='ValidationException' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[global::Android.Runtime.Register (".ctor", "(Ljava/lang/String;)V", "")]
		public unsafe ValidationException (string p0) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;

			// The message becomes a Java local reference. The finally block releases it on every
			// path, including the early return in the subclass branch.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				if (GetType () != typeof (ValidationException)) {
					SetHandle (
							global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "(Ljava/lang/String;)V", __args),
							JniHandleOwnership.TransferLocalRef);
					global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "(Ljava/lang/String;)V", __args);
					return;
				}

				// The ID of the (String) constructor is cached separately from the no-argument one
				// in id_ctor.
				if (id_ctor_Ljava_lang_String_ == IntPtr.Zero)
					id_ctor_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Ljava/lang/String;)V");
				SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor_Ljava_lang_String_, __args),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Ljava_lang_String_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

	}
}
