// Stand-in for Android.Webkit (Mono.Android): the web view, its settings, client, value callback
// and the JavascriptInterface attribute. No page is loaded or run: the WebView records the data
// and URLs loaded and the scripts evaluated, and keeps the Java objects added as JavaScript
// interfaces, whose exported methods the host or a test calls as the page would.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.Webkit
{
    /// <summary>Marks a method the page's JavaScript may call (required from API 17).</summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public sealed class JavascriptInterfaceAttribute : Attribute
    {
    }

    [Register("android/webkit/ValueCallback", DoNotGenerateAcw = true)]
    public interface IValueCallback : IJavaObject
    {
        void OnReceiveValue(Java.Lang.Object value);
    }

    [Register("android/webkit/WebViewClient", DoNotGenerateAcw = true)]
    public class WebViewClient : Java.Lang.Object
    {
    }

    [Register("android/webkit/WebSettings", DoNotGenerateAcw = true)]
    public class WebSettings : Java.Lang.Object
    {
        internal WebSettings()
        {
        }

        public bool JavaScriptEnabled { get; set; }
    }

    [Register("android/webkit/WebView", DoNotGenerateAcw = true)]
    public class WebView : ViewGroup
    {
        private static readonly List<WebView> s_created = new List<WebView>();

        private readonly object _lock = new object();
        private readonly Dictionary<string, Java.Lang.Object> _interfaces = new Dictionary<string, Java.Lang.Object>();
        private readonly List<LoadedData> _loadedData = new List<LoadedData>();
        private readonly List<string> _evaluatedScripts = new List<string>();
        private readonly List<string> _loadedUrls = new List<string>();
        private WebViewClient _client;

        public WebView(Context context) : base(context)
        {
            lock (s_created)
            {
                s_created.Add(this);
            }
        }

        public WebSettings Settings { get; } = new WebSettings();

        public virtual void AddJavascriptInterface(Java.Lang.Object @object, string name)
        {
            if (@object == null)
            {
                throw new ArgumentNullException(nameof(@object));
            }
            lock (_lock)
            {
                _interfaces[name] = @object;
            }
        }

        public virtual void RemoveJavascriptInterface(string name)
        {
            lock (_lock)
            {
                _interfaces.Remove(name);
            }
        }

        public virtual void SetWebViewClient(WebViewClient client)
        {
            lock (_lock)
            {
                _client = client;
            }
        }

        public virtual void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl)
        {
            lock (_lock)
            {
                _loadedData.Add(new LoadedData(baseUrl, data, mimeType, encoding, historyUrl));
            }
        }

        /// <summary>Stand-in: the script is recorded; the callback is not called.</summary>
        public virtual void EvaluateJavascript(string script, IValueCallback resultCallback)
        {
            lock (_lock)
            {
                _evaluatedScripts.Add(script);
            }
        }

        public virtual void LoadUrl(string url)
        {
            lock (_lock)
            {
                _loadedUrls.Add(url);
            }
        }

        // Stand-in controls: what the app loaded and ran, and the page's calls into the app.

        /// <summary>Stand-in control: every WebView created, oldest first.</summary>
        public static IReadOnlyList<WebView> Created
        {
            get
            {
                lock (s_created)
                {
                    return s_created.ToArray();
                }
            }
        }

        /// <summary>Stand-in control: the client set by SetWebViewClient, or null.</summary>
        public WebViewClient WebViewClient
        {
            get
            {
                lock (_lock)
                {
                    return _client;
                }
            }
        }

        /// <summary>Stand-in control: the LoadDataWithBaseURL calls, oldest first.</summary>
        public IReadOnlyList<LoadedData> LoadedDataHistory
        {
            get
            {
                lock (_lock)
                {
                    return _loadedData.ToArray();
                }
            }
        }

        /// <summary>Stand-in control: the scripts passed to EvaluateJavascript, oldest first.</summary>
        public IReadOnlyList<string> EvaluatedScripts
        {
            get
            {
                lock (_lock)
                {
                    return _evaluatedScripts.ToArray();
                }
            }
        }

        /// <summary>Stand-in control: the URLs passed to LoadUrl (including javascript: ones), oldest first.</summary>
        public IReadOnlyList<string> LoadedUrls
        {
            get
            {
                lock (_lock)
                {
                    return _loadedUrls.ToArray();
                }
            }
        }

        /// <summary>Stand-in control: the names of the JavaScript interfaces added.</summary>
        public IReadOnlyCollection<string> JavascriptInterfaceNames
        {
            get
            {
                lock (_lock)
                {
                    return _interfaces.Keys.ToArray();
                }
            }
        }

        /// <summary>
        /// Stand-in control: calls <c>interfaceName.methodName(args)</c> as the page's JavaScript
        /// would: the public method with [Java.Interop.Export(methodName)] and as many string
        /// parameters as args, on the object added under interfaceName. From API 17 the method must
        /// also carry [JavascriptInterface]. Like on a device, it runs on the caller's thread (the
        /// web view's bridge thread), not the main thread. Returns the method's result.
        /// </summary>
        public object CallJavascriptInterface(string interfaceName, string methodName, params string[] args)
        {
            args = args ?? new string[0];
            Java.Lang.Object target;
            lock (_lock)
            {
                if (!_interfaces.TryGetValue(interfaceName, out target))
                {
                    throw new InvalidOperationException("No JavaScript interface named '" + interfaceName + "'");
                }
            }
            bool needsAnnotation = Build.VERSION.SdkInt >= BuildVersionCodes.JellyBeanMr1;
            MethodInfo method = target.GetType()
                .GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(m => m.GetCustomAttribute<Java.Interop.ExportAttribute>()?.Name == methodName
                    && (!needsAnnotation || m.GetCustomAttribute<JavascriptInterfaceAttribute>() != null)
                    && m.GetParameters().Length == args.Length
                    && m.GetParameters().All(p => p.ParameterType == typeof(string)));
            if (method == null)
            {
                throw new MissingMethodException(interfaceName + "." + methodName + " with " + args.Length + " string argument(s) is not exported to JavaScript");
            }
            try
            {
                return method.Invoke(target, args.Cast<object>().ToArray());
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                throw e.InnerException;
            }
        }

        internal static void Reset()
        {
            lock (s_created)
            {
                s_created.Clear();
            }
        }

        /// <summary>Stand-in: the arguments of one LoadDataWithBaseURL call.</summary>
        public sealed class LoadedData
        {
            internal LoadedData(string baseUrl, string data, string mimeType, string encoding, string historyUrl)
            {
                BaseUrl = baseUrl;
                Data = data;
                MimeType = mimeType;
                Encoding = encoding;
                HistoryUrl = historyUrl;
            }

            public string BaseUrl { get; }
            public string Data { get; }
            public string MimeType { get; }
            public string Encoding { get; }
            public string HistoryUrl { get; }
        }
    }
}
