/*
 * Each level method checks its own setting and hands the message to Write, which appends one
 * timestamped line under a process-wide lock.
 */
using System;
using System.IO;
using Elverex.AnyMap.Common.IO;

namespace Elverex.AnyMap
{
    /// <summary>
    /// Appends messages to a daily file under ./LogFiles, for the levels the settings enable.
    /// </summary>
    public static class Log
    {
        private static readonly object _lock = new object();

        /// <summary>
        /// The == true test turns a missing App into false, so nothing is logged before the App
        /// exists.
        /// </summary>
        public static void Debug(string message) => Write(App.Current?.Settings.IsDebugLoggingEnabled == true, "DEBUG", message);

        public static void Error(string message) => Write(App.Current?.Settings.IsErrorLoggingEnabled == true, "ERROR", message);

        private static void Write(bool enabled, string level, string message)
        {
            if (!enabled)
                return;

            lock (_lock)
            {
                // A single clock reading both names the file and stamps the line, so a message at
                // 23:59:59.999 cannot land in the next day's file.
                var now = DateTime.Now;
                using (var writer = new StreamWriter(FileX.Open(FilePaths.LogFiles + "/" + now.ToString("yyyyMMdd") + ".log", FileMode.Append)))
                    writer.WriteLine(now.ToString("HH:mm:ss.fff") + " " + level + " " + message);
            }
        }
    }
}
