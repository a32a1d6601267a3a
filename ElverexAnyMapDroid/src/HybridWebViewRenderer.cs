/*
 * Android renderer for HybridWebView that hosts the page in a native WebView with JavaScript
 * enabled and a bridge in each direction. From native code to the page, each MapView.InvokeScript
 * event becomes an invokeFunction(...) script, which is run on the main thread. From the page to
 * native code, script calls jsBridge.invokeAction, and JSBridge forwards this to the element's
 * InvokeAction. OnElementChanged wires these links up and removes them as elements are swapped.
 */
using Android.Webkit;
using Android.Views;
using Elverex.AnyMap.Common;
using System;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Elverex.AnyMap.Droid;

[assembly: ExportRenderer(typeof(HybridWebView), typeof(HybridWebViewRenderer))]

namespace Elverex.AnyMap.Droid
{
  public class HybridWebViewRenderer : Xamarin.Forms.Platform.Android.ViewRenderer<HybridWebView, Android.Webkit.WebView>
  {
    public HybridWebViewRenderer(Android.Content.Context context) : base(context)
    {
    }

    /// <summary>
    /// The native WebView is created once and reused. When the element is replaced, the old handler
    /// and bridge are removed before the new ones are added, so the old map's script calls stop
    /// reaching the page and the page never holds two bridges.
    /// </summary>
    protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<HybridWebView> e)
    {
      base.OnElementChanged(e);
      if (Control == null)
      {
        var webView = new Android.Webkit.WebView(MainActivity.Current);
        webView.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
        webView.Settings.JavaScriptEnabled = true;
        SetNativeControl(webView);
      }
      if (e.OldElement != null)
      {
        e.OldElement.MapView.InvokeScript -= OnInvokeScript;
        Control.RemoveJavascriptInterface("jsBridge");
        e.OldElement.Cleanup();
      }
      if (e.NewElement != null)
      {
        Element.MapView.InvokeScript += OnInvokeScript;
        Control.AddJavascriptInterface(new JSBridge(this), "jsBridge");
        Control.SetWebViewClient(new WebViewClient());
        // The HTML is loaded as a string from ResourceFile rather than from a URL, with a base URL
        // that relative references in the page resolve against.
        Control.LoadDataWithBaseURL("blarg://ignored", ResourceFile.GetHtmlContent(Element.Uri), "text/html", "utf-8", "");
      }
    }

    /// <summary>
    /// For example, name "zoom" with parameters ["a'b"] produces invokeFunction('zoom','a\'b').
    /// Backslashes are doubled before quotes are escaped, so the backslash added in front of a
    /// quote is not doubled again.
    /// </summary>
    private void OnInvokeScript(string name, string[] parameters)
    {
      if (parameters.Length > 0)
      {
        var script = new StringBuilder(@"invokeFunction('" + name + @"'");
        foreach (string value in parameters)
        {
          script.Append(@",'" + value.Replace("\\", "\\\\").Replace("'", "\\'") + @"'");
        }
        script.Append(')');
        Log.Debug($"EvaluateScript: {script}");
        // The script is posted to the main thread because a WebView may only be used from the UI
        // thread. Control is checked again inside, because the renderer may have lost its control
        // by the time the post runs.
        Guard.BeginInvokeOnMainThread(() =>
        {
          if (Control != null)
          {
            // EvaluateJavascript exists from KitKat on. Older versions run the same script through
            // a javascript: URL.
            if (Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.Kitkat)
            {
              Control.EvaluateJavascript(script.ToString(), null);
            }
            else
            {
              Control.LoadUrl($"javascript:{script.ToString()}");
            }
          }
        });
      }
      else
      {
        Log.Debug("EvaluateScript: invokeFunction('" + name + @"')");
        Guard.BeginInvokeOnMainThread(() =>
        {
          if (Control != null)
          {
            if (Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.Kitkat)
            {
              Control.EvaluateJavascript(@"invokeFunction('" + name + @"')", null);
            }
            else
            {
              Control.LoadUrl($"javascript:invokeFunction('{name}')");
            }
          }
        });
      }
    }
  }

  public class JSBridge : Java.Lang.Object
  {
    /// <summary>
    /// A weak reference, so the Java-side bridge held by the WebView does not keep the renderer
    /// alive. Once the renderer is collected, calls from the page are silently dropped.
    /// </summary>
    readonly WeakReference<HybridWebViewRenderer> hybridWebViewRenderer;

    public JSBridge(HybridWebViewRenderer hybridRenderer)
    {
      this.hybridWebViewRenderer = new WeakReference<HybridWebViewRenderer>(hybridRenderer);
      // Each bridge takes the next number from a counter shared by all instances.
      Id = ++_lastId;
    }

    private int Id { get; set; }
    private static int _lastId = 0;

    /// <summary>
    /// Exposed to page script as jsBridge.invokeAction. Android calls JavaScript interface methods
    /// on a WebView background thread, not the UI thread.
    /// </summary>
    [JavascriptInterface]
    [Java.Interop.ExportAttribute("invokeAction")]
    public void InvokeAction(string data)
    {
      HybridWebViewRenderer hybridRenderer;

      if (hybridWebViewRenderer != null && hybridWebViewRenderer.TryGetTarget(out hybridRenderer))
      {
        if (hybridRenderer.Element != null)
        {
          Guard.Execute(() =>
          {
            hybridRenderer.Element.InvokeAction(data);
          });
        }
      }
    }
  }
}
