// Stand-in for Xamarin.Forms.Forms of Xamarin.Forms' Android platform (Xamarin.Forms.Platform.Android):
// Forms.Init installs the platform services Xamarin.Forms needs off-device: Device.PlatformServices
// (main-thread calls run at once, in order, under the stand-in main-thread lock; timers on
// System.Threading timers), Device.Info, an ISystemResourcesProvider in DependencyService, and a
// Ticker that drives animations to their end. Alerts (Page.DisplayAlert, sent through
// MessagingCenter) are queued for whoever plays the user to answer (PendingAlerts, WaitForAlert,
// AnswerAlert).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;
using MainThread = Android.Runtime.MainThread;

namespace Xamarin.Forms
{
    public static class Forms
    {
        private static readonly object s_alertLock = new object();
        private static readonly List<ShownAlert> s_pendingAlerts = new List<ShownAlert>();
        private static readonly object s_alertSubscriber = new object();
        private static bool s_subscribed;

        public static bool IsInitialized { get; private set; }

        /// <summary>The activity passed to Init.</summary>
        public static global::Android.Content.Context Context { get; private set; }

        public static void Init(global::Android.Content.Context activity, global::Android.OS.Bundle bundle)
        {
            Context = activity ?? throw new ArgumentNullException(nameof(activity));
            Device.PlatformServices = new StandInPlatformServices();
            Device.Info = new StandInDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, StandInSystemResourcesProvider>();
            Ticker.SetDefault(new StandInTicker());
            lock (s_alertLock)
            {
                if (!s_subscribed)
                {
                    MessagingCenter.Subscribe<Page, AlertArguments>(s_alertSubscriber, Page.AlertSignalName, OnAlert);
                    s_subscribed = true;
                }
            }
            IsInitialized = true;
        }

        private static void OnAlert(Page page, AlertArguments arguments)
        {
            lock (s_alertLock)
            {
                s_pendingAlerts.Add(new ShownAlert(page, arguments));
                Monitor.PulseAll(s_alertLock);
            }
        }

        // Stand-in controls: the alerts shown and the user's answers.

        /// <summary>Stand-in control: the alerts shown and not answered yet, oldest first.</summary>
        public static IReadOnlyList<ShownAlert> PendingAlerts
        {
            get
            {
                lock (s_alertLock)
                {
                    return s_pendingAlerts.ToArray();
                }
            }
        }

        /// <summary>Stand-in control: waits until an alert is pending and returns the oldest, or null on timeout.</summary>
        public static ShownAlert WaitForAlert(TimeSpan timeout)
        {
            DateTime end = DateTime.UtcNow + timeout;
            lock (s_alertLock)
            {
                while (true)
                {
                    TimeSpan left = end - DateTime.UtcNow;
                    if (s_pendingAlerts.Count > 0 || left <= TimeSpan.Zero)
                    {
                        return s_pendingAlerts.FirstOrDefault();
                    }
                    Monitor.Wait(s_alertLock, left);
                }
            }
        }

        /// <summary>
        /// Stand-in control: taps a button of the oldest pending alert: accept (true) or cancel
        /// (false). False if no alert is pending.
        /// </summary>
        public static bool AnswerAlert(bool accept)
        {
            ShownAlert alert;
            lock (s_alertLock)
            {
                alert = s_pendingAlerts.FirstOrDefault();
            }
            return alert != null && alert.Answer(accept);
        }

        internal static void ClearAlerts()
        {
            lock (s_alertLock)
            {
                s_pendingAlerts.Clear();
            }
        }

        /// <summary>Stand-in: one alert shown by Page.DisplayAlert.</summary>
        public sealed class ShownAlert
        {
            internal ShownAlert(Page page, AlertArguments arguments)
            {
                Page = page;
                Arguments = arguments;
            }

            /// <summary>The page that showed it.</summary>
            public Page Page { get; }

            public AlertArguments Arguments { get; }

            public string Title => Arguments.Title;

            public string Message => Arguments.Message;

            /// <summary>The accept button's text; null for an alert with one (cancel) button.</summary>
            public string Accept => Arguments.Accept;

            public string Cancel => Arguments.Cancel;

            /// <summary>
            /// Taps accept (true) or cancel (false): the alert closes and DisplayAlert completes with
            /// that answer, on the main thread. False if it was answered already.
            /// </summary>
            public bool Answer(bool accept)
            {
                lock (s_alertLock)
                {
                    if (!s_pendingAlerts.Remove(this))
                    {
                        return false;
                    }
                }
                MainThread.Run(() => Arguments.SetResult(accept));
                return true;
            }

            public override string ToString() =>
                "Alert \"" + Title + "\": " + Message + " [" + (Accept != null ? Accept + " | " : "") + Cancel + "]";
        }
    }

    /// <summary>Xamarin.Forms' platform services, off-device.</summary>
    internal sealed class StandInPlatformServices : IPlatformServices
    {
        private static readonly HashSet<Timer> s_timers = new HashSet<Timer>();

        public bool IsInvokeRequired => false;

        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        /// <summary>Runs the action at once on this thread, as the main thread: in order, one at a time.</summary>
        public void BeginInvokeOnMainThread(Action action)
        {
            MainThread.Run(action);
        }

        public Ticker CreateTicker() => new StandInTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(input ?? ""));
                return string.Concat(hash.Select(b => b.ToString("x2")));
            }
        }

        /// <summary>Font sizes in device-independent units, as Android's defaults.</summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro:
                    return 10;
                case NamedSize.Small:
                    return 14;
                case NamedSize.Medium:
                    return 17;
                case NamedSize.Large:
                    return 22;
                case NamedSize.Body:
                    return 16;
                case NamedSize.Caption:
                    return 12;
                case NamedSize.Header:
                    return 96;
                case NamedSize.Subtitle:
                    return 16;
                case NamedSize.Title:
                    return 24;
                default:
                    return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        /// <summary>Nothing is fetched off-device: the stream is null.</summary>
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => Task.FromResult<Stream>(null);

        public IIsolatedStorageFile GetUserStoreForApplication() => new StandInIsolatedStorageFile();

        /// <summary>Opens the URI as Android does: an ACTION_VIEW intent (recorded by ActivityThread).</summary>
        public void OpenUriAction(Uri uri)
        {
            var intent = new global::Android.Content.Intent(global::Android.Content.Intent.ActionView)
                .SetData(global::Android.Net.Uri.Parse(uri.ToString()));
            if (Forms.Context != null)
            {
                Forms.Context.StartActivity(intent);
            }
            else
            {
                global::Android.App.ActivityThread.RecordStartedActivity(intent);
            }
        }

        /// <summary>Calls the callback on the main thread after each interval until it returns false.</summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ =>
            {
                bool again = false;
                try
                {
                    again = MainThread.Run(callback);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("Device.StartTimer callback failed: " + e);
                }
                if (again)
                {
                    timer.Change(interval, Timeout.InfiniteTimeSpan);
                }
                else
                {
                    lock (s_timers)
                    {
                        s_timers.Remove(timer);
                    }
                    timer.Dispose();
                }
            });
            lock (s_timers)
            {
                s_timers.Add(timer);
            }
            timer.Change(interval, Timeout.InfiniteTimeSpan);
        }

        public void QuitApplication()
        {
            (Forms.Context as global::Android.App.Activity)?.Finish();
        }

        /// <summary>Nothing is measured off-device: a native view asks for 40 x 20, within the constraints.</summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            return new SizeRequest(new Size(Math.Min(40, widthConstraint), Math.Min(20, heightConstraint)));
        }
    }

    /// <summary>A phone screen of 1080 x 1920 pixels at the stand-in display density.</summary>
    internal sealed class StandInDeviceInfo : DeviceInfo
    {
        public StandInDeviceInfo()
        {
            CurrentOrientation = DeviceOrientation.Portrait;
        }

        public override Size PixelScreenSize => new Size(1080, 1920);

        public override Size ScaledScreenSize => new Size(1080 / ScalingFactor, 1920 / ScalingFactor);

        public override double ScalingFactor => global::Android.Content.Res.Resources.System.DisplayMetrics.Density;
    }

    internal sealed class StandInSystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    /// <summary>Sends the animation signals every 15 ms on a timer, on the main thread, while animations run.</summary>
    internal sealed class StandInTicker : Ticker
    {
        private readonly object _lock = new object();
        private Timer _timer;

        protected override void EnableTimer()
        {
            lock (_lock)
            {
                if (_timer == null)
                {
                    _timer = new Timer(Tick, null, 15, 15);
                }
            }
        }

        protected override void DisableTimer()
        {
            lock (_lock)
            {
                _timer?.Dispose();
                _timer = null;
            }
        }

        private void Tick(object state)
        {
            lock (_lock)
            {
                if (_timer == null)
                {
                    return;
                }
            }
            try
            {
                MainThread.Run(() => SendSignals());
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("Animation step failed: " + e);
            }
        }
    }

    /// <summary>Application storage in the files folder (Android.App.Application.FilesPath).</summary>
    internal sealed class StandInIsolatedStorageFile : IIsolatedStorageFile
    {
        private static string FullPath(string path) =>
            System.IO.Path.Combine(System.IO.Path.GetFullPath(global::Android.App.Application.FilesPath), path);

        public Task CreateDirectoryAsync(string path)
        {
            Directory.CreateDirectory(FullPath(path));
            return Task.CompletedTask;
        }

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(FullPath(path)));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(FullPath(path)));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) =>
            Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(FullPath(path)), TimeSpan.Zero));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) =>
            Task.FromResult<Stream>(new FileStream(FullPath(path), mode, access));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
            Task.FromResult<Stream>(new FileStream(FullPath(path), mode, access, share));
    }
}
