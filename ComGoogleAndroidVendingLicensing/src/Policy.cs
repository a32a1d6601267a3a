/*
 * Exposes three int constants of the Java Policy type to .NET; the internal constructor keeps code
 * outside this assembly from deriving from it.
 */
#pragma warning disable 1591

namespace Com.Google.Android.Vending.Licensing {
	[global::Android.Runtime.Register ("com/google/android/vending/licensing/Policy", DoNotGenerateAcw=true)]
	public abstract class Policy : global::Java.Lang.Object {

		/// <summary>
		/// Register maps each .NET constant to its Java field name, so the Java-side names stay in
		/// uppercase form.
		/// </summary>
		[global::Android.Runtime.Register ("LICENSED")]
		public const int Licensed = (int) 256;

		[global::Android.Runtime.Register ("NOT_LICENSED")]
		public const int NotLicensed = (int) 561;

		[global::Android.Runtime.Register ("RETRY")]
		public const int Retry = (int) 291;

		internal Policy ()
		{
		}
	}
}
