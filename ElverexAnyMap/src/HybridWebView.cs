using System;
using Xamarin.Forms;

namespace Elverex.AnyMap
{
    /// <summary>
    /// Web view that holds its own map view and page, and forwards strings from embedded web
    /// content to one registered callback.
    /// </summary>
    public class HybridWebView : WebView
    {
        private static int _lastId;

        public static readonly BindableProperty UriProperty = BindableProperty.Create(
            propertyName: "Uri",
            returnType: typeof (string),
            declaringType: typeof (HybridWebView),
            defaultValue: default(string));

        //Since we are embedding the renderer in ContentPage is necessary to keep a reference to the content page.
        internal ContentPage Page { get; set; }
        public MapView MapView { get; set; }
        private Action<string> action;
        private int Id { get; set; }

        public HybridWebView()
        {
            MapView = new MapView();
            // Ids start at 1 and rise per instance, only to tell instances apart in the debug log.
            Id = _lastId = _lastId + 1;

            Log.Debug(string.Format("Portable HybridWebView create {0}", Id));
        }

        public string Uri
        {
            get { return (string) GetValue(UriProperty); }
            set { SetValue(UriProperty, value); }
        }

        /// <summary>
        /// Only one callback is held; registering again replaces the previous one.
        /// </summary>
        public void RegisterAction(Action<string> callback)
        {
            action = callback;
        }

        /// <summary>
        /// Cleanup our hook into the native code.
        /// This must be called when the content page is popped or we will leak.
        /// </summary>
        public void Cleanup()
        {
            action = null;
        }

        public void InvokeAction(string data)
        {
            // Messages that arrive before registration or after Cleanup, or null messages, are
            // dropped silently.
            if (action == null || data == null)
            {
                return;
            }
            action.Invoke(data);
        }

        public IHybridWebViewRenderer Renderer { get; set; }
    }
}
