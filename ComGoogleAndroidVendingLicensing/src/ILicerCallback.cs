#pragma warning disable 1591

using System;
using Android.Runtime;

namespace Com.Google.Android.Vending.Licensing {

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.google.android.vending.licensing']/interface[@name='LicerCallback']"
	[Register ("com/google/android/vending/licensing/LicerCallback", "", "Com.Google.Android.Vending.Licensing.ILicerCallbackInvoker")]
	public partial interface ILicerCallback : IJavaObject {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.vending.licensing']/interface[@name='LicerCallback']/method[@name='LicerActive' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("LicerActive", "(Ljava/lang/String;)V", "GetLicerActive_Ljava_lang_String_Handler:Com.Google.Android.Vending.Licensing.ILicerCallbackInvoker, Com.Google.Android.Vending.Licensing")]
		void LicerActive (string? p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.vending.licensing']/interface[@name='LicerCallback']/method[@name='licerErr' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='int']]"
		[Register ("licerErr", "(Ljava/lang/String;I)V", "GetLicerErr_Ljava_lang_String_IHandler:Com.Google.Android.Vending.Licensing.ILicerCallbackInvoker, Com.Google.Android.Vending.Licensing")]
		void LicerErr (string? p0, int p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.vending.licensing']/interface[@name='LicerCallback']/method[@name='licerNok' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='int']]"
		[Register ("licerNok", "(Ljava/lang/String;I)V", "GetLicerNok_Ljava_lang_String_IHandler:Com.Google.Android.Vending.Licensing.ILicerCallbackInvoker, Com.Google.Android.Vending.Licensing")]
		void LicerNok (string? p0, int p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.vending.licensing']/interface[@name='LicerCallback']/method[@name='licerOk' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='int']]"
		[Register ("licerOk", "(Ljava/lang/String;I)V", "GetLicerOk_Ljava_lang_String_IHandler:Com.Google.Android.Vending.Licensing.ILicerCallbackInvoker, Com.Google.Android.Vending.Licensing")]
		void LicerOk (string? p0, int p1);

	}
}
