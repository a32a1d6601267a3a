/*
 * Tests the Android renderer of HybridWebView, which loads its page into a native WebView as HTML
 * data and carries messages both ways. Calls through IScriptInvoker turn into invokeFunction calls
 * with quoted, escaped parameters; from API 19 they are evaluated, and before that they are loaded
 * as javascript: URLs, with the page marked by a pre19 variant. Messages from the page arrive
 * through the jsBridge interface at the registered action until Cleanup, and a renderer whose
 * element is cleared stops running scripts.
 */
using System.Collections.Generic;
using Android.OS;
using Elverex.AnyMap;
using Elverex.AnyMap.Droid;
using Elverex.AnyMap.Common;
using Xamarin.Forms.Platform.Android;
using Xunit;
using WebView = Android.Webkit.WebView;

namespace AnyMap.Tests
{
    public class WebViewTests : AppTest
    {
        public WebViewTests(AppFixture fixture) : base(fixture)
        {
        }

        private static (HybridWebView, WebView) ShowMap()
        {
            var map = Screen.Show(new HybridWebView { Uri = "map.html" });
            // Returns the renderer's native WebView so that the tests can inspect what it loaded
            // and evaluated.
            return (map, ((HybridWebViewRenderer)FormsApplicationActivity.GetRenderer(map)).Control);
        }

        [Fact]
        public void RendererLoadsThePageAndJoinsTheBridgeUntilCleanup()
        {
            var (map, web) = ShowMap();
            var messages = new List<string>();
            map.RegisterAction(messages.Add);

            // Exactly one page is loaded, as utf-8 HTML data.
            var page = Assert.Single(web.LoadedDataHistory);
            Assert.Equal(("text/html", "utf-8"), (page.MimeType, page.Encoding));
            // From API 19 on, the variant attribute is left empty.
            Assert.Contains("<html data-platform=\"android\" data-variant=\"\">", page.Data);
            Assert.Contains("function invokeFunction(name)", page.Data);
            Assert.True(web.Settings.JavaScriptEnabled);

            ((IScriptInvoker)map.MapView).InvokeScript("panTo", "51.5", "-0.1");
            // The function name and each parameter are wrapped in single quotes inside one
            // invokeFunction call.
            Assert.Equal(new[] { "invokeFunction('panTo','51.5','-0.1')" }, web.EvaluatedScripts);

            // This message reaches the registered action. The panTo message after Cleanup is
            // dropped.
            web.CallJavascriptInterface("jsBridge", "invokeAction", "location");
            map.Cleanup();
            web.CallJavascriptInterface("jsBridge", "invokeAction", "panTo");
            Assert.Equal(new[] { "location" }, messages);

            // A renderer whose element is taken away no longer runs that element's scripts.
            ((HybridWebViewRenderer)FormsApplicationActivity.GetRenderer(map)).SetElement(null);
            ((IScriptInvoker)map.MapView).InvokeScript("zoomTo", "5");
            Assert.Single(web.EvaluatedScripts);
        }

        [Fact]
        public void ScriptParametersHaveBackslashesThenQuotesEscaped()
        {
            var (map, web) = ShowMap();

            ((IScriptInvoker)map.MapView).InvokeScript("setTitle", @"C:\maps\Bob's", @"\'");

            // Backslashes are doubled before quotes are escaped: \' becomes \\' and then \\\'. In
            // the opposite order, the backslash added before the quote would be doubled as well.
            Assert.Equal(@"invokeFunction('setTitle','C:\\maps\\Bob\'s','\\\'')", Assert.Single(web.EvaluatedScripts));
        }

        [Fact]
        public void BeforeApi19ScriptsRunThroughJavascriptUrls()
        {
            // JellyBeanMr2 is below API 19, so the older path is taken.
            Build.VERSION.SdkInt = BuildVersionCodes.JellyBeanMr2;
            var (map, web) = ShowMap();

            ((IScriptInvoker)map.MapView).InvokeScript("zoomTo", "5");
            ((IScriptInvoker)map.MapView).InvokeScript("locate");

            Assert.Contains("data-variant=\".android.pre19\"", Assert.Single(web.LoadedDataHistory).Data);
            // Each call is loaded as a javascript: URL instead of being evaluated.
            Assert.Equal(new[] { "javascript:invokeFunction('zoomTo','5')", "javascript:invokeFunction('locate')" }, web.LoadedUrls);
            Assert.Empty(web.EvaluatedScripts);
        }

        [Fact]
        public void FromApi19AScriptWithoutParametersIsEvaluated()
        {
            var (map, web) = ShowMap();

            ((IScriptInvoker)map.MapView).InvokeScript("locate");

            Assert.Equal(new[] { "invokeFunction('locate')" }, web.EvaluatedScripts);
            Assert.Empty(web.LoadedUrls);
        }
    }
}
