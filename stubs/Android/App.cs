// Stand-in for Android.App (Mono.Android) and Android.Support.V4.App.NotificationCompat (support
// library): activities, the application context, services, notifications and pending intents.
// The launcher and the system's activity/service bookkeeping are played by ActivityThread: it
// launches an activity as the launcher does, keeps the started activity intents, the running
// services and their bindings, and hands out the process's system services. Runtime permission
// requests are recorded on the activity and answered by PermissionAnswer or by the host.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Name { get; set; }
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class ServiceAttribute : Attribute
    {
        public string Name { get; set; }
        public string Label { get; set; }
        public bool Exported { get; set; }
    }

    [Register("android/app/Application", DoNotGenerateAcw = true)]
    public class Application : ContextWrapper
    {
        internal const string DefaultFilesPath = "./data";

        private static volatile Context s_context;
        private static volatile string s_filesPath = DefaultFilesPath;

        /// <summary>The application context; set by ActivityThread.Launch.</summary>
        public static Context Context
        {
            // This stub gives null until Launch sets it, and again after ResetDevice; in
            // Xamarin.Android the application context exists from process start.
            get => s_context;
            internal set => s_context = value;
        }

        /// <summary>Stand-in control: the folder Context.FilesDir answers with (default "./data").</summary>
        public static string FilesPath
        {
            get => s_filesPath;
            set => s_filesPath = value ?? throw new ArgumentNullException(nameof(value));
        }
    }

    [Register("android/app/Activity", DoNotGenerateAcw = true)]
    public class Activity : ContextWrapper
    {
        private static volatile Func<string, bool> s_permissionAnswer;

        private readonly object _permissionLock = new object();
        private readonly List<PermissionRequest> _permissionRequests = new List<PermissionRequest>();
        private Android.Views.View _contentView;

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnResume()
        {
        }

        public virtual void OnBackPressed()
        {
            Finish();
        }

        /// <summary>
        /// This stub only sets IsFinishing; Android goes on to pause, stop and destroy the
        /// activity, calling OnPause, OnStop and OnDestroy.
        /// </summary>
        public virtual void Finish()
        {
            IsFinishing = true;
        }

        public bool IsFinishing { get; private set; }

        public virtual Android.Views.IWindowManager WindowManager =>
            (Android.Views.IWindowManager)GetSystemService(WindowService);

        /// <summary>Answers the activity's root view for Android.Resource.Id.Content, else null.</summary>
        public virtual Android.Views.View FindViewById(int id)
        {
            if (id != Android.Resource.Id.Content)
            {
                return null;
            }
            lock (_permissionLock)
            {
                return _contentView ??= new Android.Views.ViewGroup(this);
            }
        }

        /// <summary>
        /// Shows the system's permission dialog. Stand-in: the request is recorded; permissions that
        /// are all granted already are answered at once, as Android does; otherwise, if
        /// PermissionAnswer is set it answers on a worker thread, else the request stays pending for
        /// the host (AnswerPermissionRequest).
        /// </summary>
        public void RequestPermissions(string[] permissions, int requestCode)
        {
            if (permissions == null)
            {
                throw new ArgumentNullException(nameof(permissions));
            }
            var request = new PermissionRequest(requestCode, (string[])permissions.Clone());
            lock (_permissionLock)
            {
                _permissionRequests.Add(request);
                Monitor.PulseAll(_permissionLock);
            }
            Func<string, bool> answer = permissions.All(PackageManager.IsPermissionGranted) ? (_ => true) : PermissionAnswer;
            if (answer != null)
            {
                Task.Run(() =>
                {
                    try
                    {
                        Answer(request, answer);
                    }
                    catch (System.Exception e)
                    {
                        Console.Error.WriteLine("OnRequestPermissionsResult failed: " + e);
                    }
                });
            }
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
        }

        internal void PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);

        internal void PerformStart() => OnStart();

        internal void PerformResume() => OnResume();

        // Stand-in controls: playing the user's answers to permission dialogs.

        /// <summary>
        /// Stand-in control: if set, answers every permission dialog (true = allow) on a worker
        /// thread; if null, requests stay pending for AnswerPermissionRequest.
        /// </summary>
        public static Func<string, bool> PermissionAnswer
        {
            get => s_permissionAnswer;
            set => s_permissionAnswer = value;
        }

        /// <summary>Stand-in control: every permission request made to this activity, oldest first.</summary>
        public IReadOnlyList<PermissionRequest> PermissionRequests
        {
            get
            {
                lock (_permissionLock)
                {
                    return _permissionRequests.ToArray();
                }
            }
        }

        /// <summary>Stand-in control: the requests not answered yet, oldest first.</summary>
        public IReadOnlyList<PermissionRequest> PendingPermissionRequests
        {
            get
            {
                lock (_permissionLock)
                {
                    return _permissionRequests.Where(r => !r.IsAnswered).ToArray();
                }
            }
        }

        /// <summary>Stand-in control: waits until a request is pending and returns the oldest, or null on timeout.</summary>
        public PermissionRequest WaitForPermissionRequest(TimeSpan timeout)
        {
            DateTime end = DateTime.UtcNow + timeout;
            lock (_permissionLock)
            {
                while (true)
                {
                    PermissionRequest pending = _permissionRequests.FirstOrDefault(r => !r.IsAnswered);
                    TimeSpan left = end - DateTime.UtcNow;
                    if (pending != null || left <= TimeSpan.Zero)
                    {
                        return pending;
                    }
                    Monitor.Wait(_permissionLock, left);
                }
            }
        }

        /// <summary>
        /// Stand-in control: answers the oldest pending request on this thread, each permission by
        /// <paramref name="answer"/> (true = allow); granted ones join the granted set, then
        /// OnRequestPermissionsResult is called. False if nothing was pending.
        /// </summary>
        public bool AnswerPermissionRequest(Func<string, bool> answer)
        {
            PermissionRequest pending;
            lock (_permissionLock)
            {
                pending = _permissionRequests.FirstOrDefault(r => !r.IsAnswered);
            }
            return pending != null && Answer(pending, answer);
        }

        /// <summary>Stand-in control: allows (true) or denies (false) every permission of the oldest pending request.</summary>
        public bool AnswerPermissionRequest(bool allow) => AnswerPermissionRequest(_ => allow);

        private bool Answer(PermissionRequest request, Func<string, bool> answer)
        {
            Permission[] results = request.Permissions
                .Select(p => answer(p) ? Permission.Granted : Permission.Denied)
                .ToArray();
            lock (_permissionLock)
            {
                if (request.IsAnswered)
                {
                    return false;
                }
                request.Results = results;
            }
            for (int i = 0; i < results.Length; i++)
            {
                if (results[i] == Permission.Granted)
                {
                    PackageManager.SetPermissionGranted(request.Permissions[i], true);
                }
            }
            // This runs on whichever thread answered, a worker thread or the caller's, unlike
            // Android, which delivers the result on the main thread.
            OnRequestPermissionsResult(request.RequestCode, request.Permissions.ToArray(), (Permission[])results.Clone());
            return true;
        }

        /// <summary>Stand-in: one RequestPermissions call and, once answered, its results.</summary>
        public sealed class PermissionRequest
        {
            internal PermissionRequest(int requestCode, string[] permissions)
            {
                RequestCode = requestCode;
                Permissions = permissions;
            }

            public int RequestCode { get; }

            public IReadOnlyList<string> Permissions { get; }

            /// <summary>Null while the request is pending.</summary>
            public IReadOnlyList<Permission> Results { get; internal set; }

            public bool IsAnswered => Results != null;

            public override string ToString() =>
                "#" + RequestCode + " " + string.Join(", ", Permissions) + (IsAnswered ? " -> " + string.Join(", ", Results) : " (pending)");
        }
    }

    public enum StartCommandResult
    {
        StickyCompatibility = 0,
        Sticky = 1,
        NotSticky = 2,
        RedeliverIntent = 3,
    }

    [Flags]
    public enum StartCommandFlags
    {
        Redelivery = 1,
        Retry = 2,
    }

    [Register("android/app/Service", DoNotGenerateAcw = true)]
    public abstract class Service : ContextWrapper
    {
        public virtual void OnCreate()
        {
        }

        /// <summary>Android's default answer is START_STICKY.</summary>
        [return: GeneratedEnum]
        public virtual StartCommandResult OnStartCommand(Intent intent, [GeneratedEnum] StartCommandFlags flags, int startId)
        {
            return StartCommandResult.Sticky;
        }

        public abstract IBinder OnBind(Intent intent);

        public virtual void OnDestroy()
        {
        }

        /// <summary>
        /// This stub only records the call; Android also posts the notification and keeps it shown
        /// while the service is in the foreground.
        /// </summary>
        public void StartForeground(int id, Notification notification)
        {
            ForegroundId = id;
            ForegroundNotification = notification ?? throw new ArgumentNullException(nameof(notification));
            IsForeground = true;
        }

        public void StopForeground(bool removeNotification)
        {
            IsForeground = false;
            if (removeNotification)
            {
                ForegroundNotification = null;
            }
        }

        public void StopSelf()
        {
            ActivityThread.StopService(GetType());
        }

        /// <summary>Stand-in: the id passed to StartForeground.</summary>
        public int ForegroundId { get; private set; }

        /// <summary>Stand-in: the notification passed to StartForeground (null once removed).</summary>
        public Notification ForegroundNotification { get; private set; }

        /// <summary>Stand-in: true between StartForeground and StopForeground.</summary>
        public bool IsForeground { get; private set; }
    }

    /// <summary>
    /// Stand-in for the launcher and the system's bookkeeping of activities and services. Its
    /// public members are stand-in controls for the host and tests.
    /// </summary>
    public static class ActivityThread
    {
        private static readonly object s_lock = new object();
        private static readonly List<Intent> s_startedActivities = new List<Intent>();
        private static readonly List<Service> s_services = new List<Service>();
        private static readonly Dictionary<Service, int> s_startIds = new Dictionary<Service, int>();
        private static readonly List<IServiceConnection> s_connections = new List<IServiceConnection>();
        private static readonly Dictionary<string, Java.Lang.Object> s_systemServices = new Dictionary<string, Java.Lang.Object>();
        private static volatile Activity s_currentActivity;

        /// <summary>
        /// Stand-in control: launches the activity as the launcher does: sets the application
        /// context, creates the activity, calls OnCreate, OnStart and OnResume, returns it.
        /// </summary>
        public static T Launch<T>(Bundle savedInstanceState = null) where T : Activity, new()
        {
            return MainThread.Run(() =>
            {
                if (Application.Context == null)
                {
                    Application.Context = new Application();
                }
                var activity = new T();
                s_currentActivity = activity;
                activity.PerformCreate(savedInstanceState);
                activity.PerformStart();
                activity.PerformResume();
                return activity;
            });
        }

        /// <summary>Stand-in control: the activity launched last.</summary>
        public static Activity CurrentActivity => s_currentActivity;

        /// <summary>Stand-in control: the intents passed to StartActivity, oldest first.</summary>
        public static IReadOnlyList<Intent> StartedActivities
        {
            get
            {
                lock (s_lock)
                {
                    return s_startedActivities.ToArray();
                }
            }
        }

        /// <summary>Stand-in control: the services created and not destroyed, in creation order.</summary>
        public static IReadOnlyList<Service> RunningServices
        {
            get
            {
                lock (s_lock)
                {
                    return s_services.ToArray();
                }
            }
        }

        /// <summary>Stand-in control: the connections of the bindings made, oldest first.</summary>
        public static IReadOnlyList<IServiceConnection> BoundConnections
        {
            get
            {
                lock (s_lock)
                {
                    return s_connections.ToArray();
                }
            }
        }

        /// <summary>Stand-in control: the running service of that type, or null.</summary>
        public static T GetRunningService<T>() where T : Service
        {
            lock (s_lock)
            {
                return s_services.OfType<T>().FirstOrDefault();
            }
        }

        /// <summary>
        /// Stand-in control: puts the device back as it starts: default SDK level, features,
        /// density, files folder and rotation; no granted permissions, answer function, started
        /// intents, running services, bindings, shown popup menus, web views or alerts; new system
        /// services and Xamarin.Forms dependency instances.
        /// </summary>
        public static void ResetDevice()
        {
            lock (s_lock)
            {
                s_startedActivities.Clear();
                s_services.Clear();
                s_startIds.Clear();
                s_connections.Clear();
                s_systemServices.Clear();
            }
            s_currentActivity = null;
            Application.Context = null;
            Application.FilesPath = Application.DefaultFilesPath;
            Activity.PermissionAnswer = null;
            Build.VERSION.SdkInt = Build.VERSION.DefaultSdkInt;
            PackageManager.Reset();
            Android.Content.Res.Resources.System.DisplayMetrics.Density = Android.Util.DisplayMetrics.DefaultDensity;
            Android.Widget.PopupMenu.Reset();
            Android.Webkit.WebView.Reset();
            Xamarin.Forms.Forms.ClearAlerts();
            // The app starts in a new process, where DependencyService has created no instances yet.
            ((System.Collections.IDictionary)typeof(Xamarin.Forms.DependencyService)
                .GetField("DependencyImplementations", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
                .GetValue(null)).Clear();
        }

        internal static Java.Lang.Object GetSystemService(string name)
        {
            lock (s_lock)
            {
                if (name == null || !s_systemServices.TryGetValue(name, out Java.Lang.Object service))
                {
                    switch (name)
                    {
                        case Context.LocationService:
                            service = new Android.Locations.LocationManager();
                            break;
                        case Context.SensorService:
                            service = new Android.Hardware.SensorManager();
                            break;
                        case Context.NotificationService:
                            service = new NotificationManager();
                            break;
                        case Context.WindowService:
                            service = new Android.Views.WindowManagerStandIn();
                            break;
                        default:
                            return null;
                    }
                    s_systemServices.Add(name, service);
                }
                return service;
            }
        }

        internal static void RecordStartedActivity(Intent intent)
        {
            if (intent == null)
            {
                throw new ArgumentNullException(nameof(intent));
            }
            lock (s_lock)
            {
                s_startedActivities.Add(intent);
            }
        }

        internal static ComponentName StartService(Context context, Intent intent)
        {
            if (intent == null)
            {
                throw new ArgumentNullException(nameof(intent));
            }
            if (intent.ComponentType == null || !typeof(Service).IsAssignableFrom(intent.ComponentType))
            {
                throw new ArgumentException("Service Intent must be explicit: " + intent);
            }
            return MainThread.Run(() =>
            {
                Service service = GetOrCreateService(intent.ComponentType, create: true);
                int startId;
                lock (s_lock)
                {
                    s_startIds.TryGetValue(service, out startId);
                    s_startIds[service] = ++startId;
                }
                service.OnStartCommand(intent, 0, startId);
                return intent.Component;
            });
        }

        internal static bool StopService(Intent intent)
        {
            if (intent == null)
            {
                throw new ArgumentNullException(nameof(intent));
            }
            return intent.ComponentType != null && StopService(intent.ComponentType);
        }

        internal static bool StopService(Type serviceType)
        {
            return MainThread.Run(() =>
            {
                Service service;
                lock (s_lock)
                {
                    service = s_services.FirstOrDefault(s => s.GetType() == serviceType);
                    if (service == null)
                    {
                        return false;
                    }
                    // The service is removed and destroyed even while connections are bound to it;
                    // Android destroys a service only once it is stopped and all its bindings are
                    // gone.
                    s_services.Remove(service);
                    s_startIds.Remove(service);
                }
                service.OnDestroy();
                return true;
            });
        }

        internal static bool BindService(Context context, Intent intent, IServiceConnection connection, Bind flags)
        {
            if (intent == null)
            {
                throw new ArgumentNullException(nameof(intent));
            }
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }
            if (intent.ComponentType == null || !typeof(Service).IsAssignableFrom(intent.ComponentType))
            {
                throw new ArgumentException("Service Intent must be explicit: " + intent);
            }
            return MainThread.Run(() =>
            {
                Service service = GetOrCreateService(intent.ComponentType, create: (flags & Bind.AutoCreate) != 0);
                if (service == null)
                {
                    return false;
                }
                // This stub calls OnBind on every bind; Android calls it once per intent and hands
                // the cached binder to later bindings.
                IBinder binder = service.OnBind(intent);
                lock (s_lock)
                {
                    s_connections.Add(connection);
                }
                // The connection is told before BindService returns; Android delivers
                // OnServiceConnected later, on the main thread.
                connection.OnServiceConnected(intent.Component, binder);
                return true;
            });
        }

        private static Service GetOrCreateService(Type type, bool create)
        {
            Service service;
            lock (s_lock)
            {
                service = s_services.FirstOrDefault(s => s.GetType() == type);
            }
            if (service == null && create)
            {
                service = (Service)Activator.CreateInstance(type);
                lock (s_lock)
                {
                    s_services.Add(service);
                }
                service.OnCreate();
            }
            return service;
        }
    }

    public enum NotificationImportance
    {
        Unspecified = -1000,
        None = 0,
        Min = 1,
        Low = 2,
        Default = 3,
        High = 4,
        Max = 5,
    }

    [Register("android/app/NotificationChannel", DoNotGenerateAcw = true)]
    public sealed class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
            Name = name;
            Importance = importance;
        }

        public string Id { get; }

        public string Name { get; }

        public NotificationImportance Importance { get; }
    }

    [Register("android/app/NotificationManager", DoNotGenerateAcw = true)]
    public class NotificationManager : Java.Lang.Object
    {
        private readonly List<NotificationChannel> _channels = new List<NotificationChannel>();

        /// <summary>Creates the channel, or leaves an existing one of that id as it is.</summary>
        public void CreateNotificationChannel(NotificationChannel channel)
        {
            if (channel == null)
            {
                throw new ArgumentNullException(nameof(channel));
            }
            lock (_channels)
            {
                // Here an existing id keeps its old name and importance, whereas Android updates
                // the name of an existing channel.
                if (!_channels.Any(c => c.Id == channel.Id))
                {
                    _channels.Add(channel);
                }
            }
        }

        public NotificationChannel GetNotificationChannel(string channelId)
        {
            lock (_channels)
            {
                return _channels.FirstOrDefault(c => c.Id == channelId);
            }
        }

        /// <summary>The channels created, in creation order.</summary>
        public IList<NotificationChannel> NotificationChannels
        {
            get
            {
                lock (_channels)
                {
                    return _channels.ToList();
                }
            }
        }
    }

    [Flags]
    public enum PendingIntentFlags
    {
        Immutable = 67108864,
        UpdateCurrent = 134217728,
        CancelCurrent = 268435456,
        NoCreate = 536870912,
        OneShot = 1073741824,
    }

    [Register("android/app/PendingIntent", DoNotGenerateAcw = true)]
    public sealed class PendingIntent : Java.Lang.Object
    {
        private readonly Context _context;

        private PendingIntent(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            _context = context;
            RequestCode = requestCode;
            Intent = intent;
            Flags = flags;
        }

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            // Every call in this stub makes a new object and the flags are only stored; Android
            // returns the existing PendingIntent for an equal intent and request code, and with
            // NoCreate returns null when none exists.
            return new PendingIntent(context, requestCode, intent ?? throw new ArgumentNullException(nameof(intent)), flags);
        }

        /// <summary>Starts the activity, as tapping a notification does.</summary>
        public void Send()
        {
            _context.StartActivity(Intent);
        }

        /// <summary>Stand-in: the intent it starts.</summary>
        public Intent Intent { get; }

        /// <summary>Stand-in: the request code it was made with.</summary>
        public int RequestCode { get; }

        /// <summary>Stand-in: the flags it was made with.</summary>
        public PendingIntentFlags Flags { get; }
    }

    /// <summary>A notification; the stand-in keeps what the builder set as plain properties.</summary>
    [Register("android/app/Notification", DoNotGenerateAcw = true)]
    public class Notification : Java.Lang.Object
    {
        public string ContentTitle { get; internal set; }
        public string ContentText { get; internal set; }
        public int SmallIcon { get; internal set; }
        public PendingIntent ContentIntent { get; internal set; }
        public bool Ongoing { get; internal set; }
        public string ChannelId { get; internal set; }

        public override string ToString() =>
            "Notification { channel=" + ChannelId + " title=" + ContentTitle + " text=" + ContentText + " ongoing=" + Ongoing + " }";

        [Register("android/app/Notification$Builder", DoNotGenerateAcw = true)]
        public class Builder : Java.Lang.Object
        {
            private readonly Notification _notification = new Notification();

            public Builder(Context context)
            {
            }

            public Builder(Context context, string channelId)
            {
                _notification.ChannelId = channelId;
            }

            public Builder SetContentTitle(string title)
            {
                _notification.ContentTitle = title;
                return this;
            }

            public Builder SetContentText(string text)
            {
                _notification.ContentText = text;
                return this;
            }

            public Builder SetSmallIcon(int icon)
            {
                _notification.SmallIcon = icon;
                return this;
            }

            public Builder SetContentIntent(PendingIntent intent)
            {
                _notification.ContentIntent = intent;
                return this;
            }

            public Builder SetOngoing(bool ongoing)
            {
                _notification.Ongoing = ongoing;
                return this;
            }

            public Notification Build() => _notification.Copy();
        }

        internal Notification Copy() => new Notification
        {
            ContentTitle = ContentTitle,
            ContentText = ContentText,
            SmallIcon = SmallIcon,
            ContentIntent = ContentIntent,
            Ongoing = Ongoing,
            ChannelId = ChannelId,
        };
    }
}

namespace Android.Support.V4.App
{
    [Register("android/support/v4/app/NotificationCompat", DoNotGenerateAcw = true)]
    public class NotificationCompat : Java.Lang.Object
    {
        [Register("android/support/v4/app/NotificationCompat$Builder", DoNotGenerateAcw = true)]
        public class Builder : Java.Lang.Object
        {
            private readonly Android.App.Notification.Builder _builder;

            public Builder(Context context, string channelId)
            {
                _builder = new Android.App.Notification.Builder(context, channelId);
            }

            public Builder SetContentTitle(string title)
            {
                _builder.SetContentTitle(title);
                return this;
            }

            public Builder SetContentText(string text)
            {
                _builder.SetContentText(text);
                return this;
            }

            public Builder SetSmallIcon(int icon)
            {
                _builder.SetSmallIcon(icon);
                return this;
            }

            public Builder SetContentIntent(Android.App.PendingIntent intent)
            {
                _builder.SetContentIntent(intent);
                return this;
            }

            public Builder SetOngoing(bool ongoing)
            {
                _builder.SetOngoing(ongoing);
                return this;
            }

            public Android.App.Notification Build() => _builder.Build();
        }
    }
}
