using System;
using System.IO;
using System.Threading;
using Android.App;
using Elverex.AnyMap;
using Elverex.AnyMap.Droid;
using Xunit;

namespace AnyMap.Tests
{
    /// <summary>
    /// The app booted through MainActivity as the host boots it, over a temporary files folder.
    /// FileX and DirectoryX keep the file services of the first start, so every start of a test
    /// run uses this one folder.
    /// </summary>
    public sealed class AppFixture : IDisposable
    {
        public string FilesPath { get; } = Path.Combine(Path.GetTempPath(), "anymap-tests-" + Guid.NewGuid().ToString("N"));

        public MainActivity Activity { get; private set; }

        public App App => App.Current;

        /// <summary>
        /// A fresh device and app; files written by before (relative to the files folder) are
        /// there when the app starts.
        /// </summary>
        public void Start(Action<string> before = null)
        {
            ActivityThread.ResetDevice();
            if (Directory.Exists(FilesPath))
                Directory.Delete(FilesPath, true);
            Directory.CreateDirectory(FilesPath);
            before?.Invoke(FilesPath);

            Android.App.Application.FilesPath = FilesPath;
            Activity = ActivityThread.Launch<MainActivity>();
        }

        public string ReadFile(string path) => File.ReadAllText(Path.Combine(FilesPath, path));

        /// <summary>
        /// Waits for what async handlers and animations do after a tap.
        /// </summary>
        public static void WaitFor(Func<bool> condition, int milliseconds = 5000)
        {
            var until = DateTime.UtcNow.AddMilliseconds(milliseconds);
            while (!condition())
            {
                if (DateTime.UtcNow > until)
                    throw new TimeoutException("condition not met");
                Thread.Sleep(20);
            }
        }

        public void Dispose()
        {
            if (Directory.Exists(FilesPath))
                Directory.Delete(FilesPath, true);
        }
    }

    [CollectionDefinition("App")]
    public class AppCollection : ICollectionFixture<AppFixture>
    {
    }

    /// <summary>
    /// Tests that run in a freshly started app, one test at a time.
    /// </summary>
    [Collection("App")]
    public abstract class AppTest
    {
        protected AppTest(AppFixture fixture)
        {
            Fixture = fixture;
            fixture.Start();
        }

        protected AppFixture Fixture { get; }

        protected App App => Fixture.App;
    }
}
