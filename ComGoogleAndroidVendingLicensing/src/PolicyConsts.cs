/*
 * Marked obsolete, PolicyConsts inherits Policy's constants and adds nothing; being abstract with
 * a private constructor, it can be neither instantiated nor subclassed.
 */
#pragma warning disable 1591

namespace Com.Google.Android.Vending.Licensing {
	[global::System.Obsolete ("Use the 'Policy' type. This type will be removed in a future release.")]
	[global::Android.Runtime.Register ("com/google/android/vending/licensing/Policy", DoNotGenerateAcw=true)]
	public abstract class PolicyConsts : global::Com.Google.Android.Vending.Licensing.Policy {
		private PolicyConsts () : base ()
		{
		}
	}
}
