using System;
using System.Runtime.CompilerServices;
using Android.Runtime;

namespace Com.Google.Android.Vending.Licensing
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.google.android.vending.licensing']/class[@name='ResponseData']"
	[global::Android.Runtime.Register ("com/google/android/vending/licensing/ResponseData", DoNotGenerateAcw=true)]
	public partial class ResponseData : global::Java.Lang.Object {
		/// <summary>
		/// Cached JNI class reference for ResponseData.
		/// </summary>
		internal static new IntPtr java_class_handle;
		internal static new IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/google/android/vending/licensing/ResponseData", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (ResponseData); }
		}

		/// <summary>
		/// Wraps the Java response a policy is handed; it is only passed through, never built here.
		/// </summary>
		protected ResponseData (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

	}
}
