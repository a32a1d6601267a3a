#pragma warning disable 1591

using System;
using Android.Runtime;

namespace Com.Google.Android.Vending.Licensing {

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.google.android.vending.licensing']/interface[@name='Obfuscator']"
	[Register ("com/google/android/vending/licensing/Obfuscator", "", "Com.Google.Android.Vending.Licensing.IObfuscatorInvoker")]
	public partial interface IObfuscator : IJavaObject {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.vending.licensing']/interface[@name='Obfuscator']/method[@name='obfuscate' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String']]"
		[Register ("obfuscate", "(Ljava/lang/String;Ljava/lang/String;)Ljava/lang/String;", "GetObfuscate_Ljava_lang_String_Ljava_lang_String_Handler:Com.Google.Android.Vending.Licensing.IObfuscatorInvoker, Com.Google.Android.Vending.Licensing")]
		string? Obfuscate (string? p0, string? p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.vending.licensing']/interface[@name='Obfuscator']/method[@name='unobfuscate' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String']]"
		[Register ("unobfuscate", "(Ljava/lang/String;Ljava/lang/String;)Ljava/lang/String;", "GetUnobfuscate_Ljava_lang_String_Ljava_lang_String_Handler:Com.Google.Android.Vending.Licensing.IObfuscatorInvoker, Com.Google.Android.Vending.Licensing")]
		string? Unobfuscate (string? p0, string? p1);

	}
}
