/*
 * Wraps callbacks so that anything they throw becomes one error log line of the form "source:
 * exception". Execute takes the source from the delegate's method name, and
 * BeginInvokeOnMainThread queues Execute to run later on the UI thread.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Elverex.AnyMap
{
    /// <summary>
    /// Runs an action and logs what it throws instead of letting it escape (event handlers,
    /// platform callbacks).
    /// </summary>
    public static class Guard
    {
        public static async Task LogOnExceptionAsync(string source, Func<Task> action)
        {
            try
            {
                // Awaiting inside the try catches faults in the returned task as well as
                // exceptions thrown before it is returned.
                await action();
            }
            catch (Exception ex)
            {
                Log.Error(source + ": " + ex);
            }
        }

        public static void LogOnException(string source, Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                Log.Error(source + ": " + ex);
            }
        }

        public static void Execute(Action action) => LogOnException(action.Method.Name, action);

        public static void BeginInvokeOnMainThread(Action action) => Device.BeginInvokeOnMainThread(() => Execute(action));
    }
}
