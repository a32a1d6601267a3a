namespace Elverex.AnyMap
{
    /// <summary>
    /// The script side of a HybridWebView: script calls made through IScriptInvoker are raised as
    /// InvokeScript for the platform renderer to run in the page.
    /// </summary>
    public class MapView : IScriptInvoker
    {
        public delegate void InvokeScriptHandler(string name, string[] parameters);

        public event InvokeScriptHandler InvokeScript;

        void IScriptInvoker.InvokeScript(string name, params string[] parameters)
        {
            InvokeScript?.Invoke(name, parameters);
        }
    }
}
