#pragma warning disable 1591

using System;
using Android.Runtime;

namespace Com.Google.Android.Vending.Licensing {

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.google.android.vending.licensing']/interface[@name='Policy']"
	[Register ("com/google/android/vending/licensing/Policy", "", "Com.Google.Android.Vending.Licensing.IPolicyInvoker")]
	public partial interface IPolicy : IJavaObject {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.vending.licensing']/interface[@name='Policy']/method[@name='allowAccess' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("allowAccess", "(Ljava/lang/String;)Z", "GetAllowAccess_Ljava_lang_String_Handler:Com.Google.Android.Vending.Licensing.IPolicyInvoker, Com.Google.Android.Vending.Licensing")]
		bool AllowAccess (string? p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.vending.licensing']/interface[@name='Policy']/method[@name='processServerResponse' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='com.google.android.vending.licensing.ResponseData']]"
		[Register ("processServerResponse", "(ILcom/google/android/vending/licensing/ResponseData;)V", "GetProcessServerResponse_ILcom_google_android_vending_licensing_ResponseData_Handler:Com.Google.Android.Vending.Licensing.IPolicyInvoker, Com.Google.Android.Vending.Licensing")]
		void ProcessServerResponse (int p0, global::Com.Google.Android.Vending.Licensing.ResponseData? p1);

	}
}
