// Stand-in for Android.Content, Android.Content.PM, Android.Content.Res, Android.Manifest and
// Android.Resource (Mono.Android) and for Android.Support.V4.Content.ContextCompat (support
// library): contexts, intents, service connections, system features, permissions and resources.
// The device parts are plain: the system features present and the permissions granted are sets
// the host or a test sets (PackageManager's stand-in controls); started activities and services
// are kept by Android.App.ActivityThread.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
            public const string ForegroundService = "android.permission.FOREGROUND_SERVICE";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }

    public sealed class Resource
    {
        public sealed class Id
        {
            /// <summary>android.R.id.content, the root view of an activity's content.</summary>
            public const int Content = 16908290;
        }
    }
}

namespace Android.Content
{
    [Register("android/content/Context", DoNotGenerateAcw = true)]
    public abstract class Context : Java.Lang.Object
    {
        public const string LocationService = "location";
        public const string NotificationService = "notification";
        public const string SensorService = "sensor";
        public const string WindowService = "window";

        /// <summary>The app's files folder: Android.App.Application.FilesPath, created if missing.</summary>
        public virtual Java.IO.File FilesDir
        {
            get
            {
                string path = System.IO.Path.GetFullPath(Android.App.Application.FilesPath);
                System.IO.Directory.CreateDirectory(path);
                return new Java.IO.File(path);
            }
        }

        public virtual PackageManager PackageManager => PackageManager.Instance;

        public virtual Resources Resources => Resources.System;

        public virtual Context ApplicationContext => Android.App.Application.Context ?? this;

        /// <summary>The process's system service of that name (LocationManager, SensorManager...), or null.</summary>
        public virtual Java.Lang.Object GetSystemService(string name) => ActivityThread.GetSystemService(name);

        /// <summary>Stand-in: the intent is recorded in ActivityThread.StartedActivities.</summary>
        public virtual void StartActivity(Intent intent) => ActivityThread.RecordStartedActivity(intent);

        public virtual ComponentName StartService(Intent service) => ActivityThread.StartService(this, service);

        public virtual bool StopService(Intent name) => ActivityThread.StopService(name);

        public virtual bool BindService(Intent service, IServiceConnection conn, Bind flags) =>
            ActivityThread.BindService(this, service, conn, flags);

        /// <summary>
        /// A null permission is looked up in the granted set and so gives Denied in this stub,
        /// whereas Android's checkSelfPermission throws IllegalArgumentException for a null
        /// permission.
        /// </summary>
        public virtual Permission CheckSelfPermission(string permission) =>
            PackageManager.IsPermissionGranted(permission) ? Permission.Granted : Permission.Denied;
    }

    [Register("android/content/ContextWrapper", DoNotGenerateAcw = true)]
    public class ContextWrapper : Context
    {
    }

    [Flags]
    public enum Bind
    {
        AutoCreate = 1,
        DebugUnbind = 2,
        NotForeground = 4,
        AboveClient = 8,
        AllowOomManagement = 16,
        WaivePriority = 32,
        Important = 64,
        AdjustWithActivity = 128,
    }

    [Flags]
    public enum ActivityFlags
    {
        ClearTask = 32768,
        ReorderToFront = 131072,
        NoAnimation = 65536,
        ClearTop = 67108864,
        NewTask = 268435456,
        SingleTop = 536870912,
    }

    [Register("android/content/ComponentName", DoNotGenerateAcw = true)]
    public sealed class ComponentName : Java.Lang.Object
    {
        public ComponentName(string pkg, string cls)
        {
            PackageName = pkg;
            ClassName = cls;
        }

        /// <summary>
        /// The context argument is ignored in this stub: the package name is the type's assembly
        /// name in lower case, whereas Android's ComponentName(Context, Class) takes the context's
        /// package name.
        /// </summary>
        public ComponentName(Context pkg, Type cls) : this(PackageOf(cls), cls.FullName)
        {
        }

        public string PackageName { get; }

        public string ClassName { get; }

        internal static string PackageOf(Type type) => type.Assembly.GetName().Name.ToLowerInvariant();

        public override string ToString() => "ComponentInfo{" + PackageName + "/" + ClassName + "}";
    }

    [Register("android/content/ServiceConnection", DoNotGenerateAcw = true)]
    public interface IServiceConnection : IJavaObject
    {
        void OnServiceConnected(ComponentName name, IBinder service);
        void OnServiceDisconnected(ComponentName name);
    }

    [Register("android/content/Intent", DoNotGenerateAcw = true)]
    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSend = "android.intent.action.SEND";

        public Intent(string action)
        {
            Action = action;
        }

        /// <summary>An explicit intent for a component of this app (an activity or a service class).</summary>
        public Intent(Context packageContext, Type type)
        {
            ComponentType = type ?? throw new ArgumentNullException(nameof(type));
            Component = new ComponentName(packageContext, type);
        }

        public string Action { get; }

        public Android.Net.Uri Data { get; private set; }

        public ActivityFlags Flags { get; private set; }

        public ComponentName Component { get; }

        /// <summary>Stand-in: the managed type of the intent's component, or null.</summary>
        public Type ComponentType { get; }

        public Intent SetData(Android.Net.Uri data)
        {
            Data = data;
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        /// <summary>
        /// Android prints the flags in hex (flg=0x...) and the component as package/class, while
        /// this stub prints the flag names and the managed type's full name.
        /// </summary>
        public override string ToString()
        {
            var parts = new List<string>();
            if (Action != null)
            {
                parts.Add("act=" + Action);
            }
            if (Data != null)
            {
                parts.Add("dat=" + Data);
            }
            if (Flags != 0)
            {
                parts.Add("flg=" + Flags);
            }
            if (ComponentType != null)
            {
                parts.Add("cmp=" + ComponentType.FullName);
            }
            return "Intent { " + string.Join(" ", parts) + " }";
        }
    }
}

namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1,
        Granted = 0,
    }

    [Flags]
    public enum ConfigChanges
    {
        Mcc = 1,
        Mnc = 2,
        Locale = 4,
        Touchscreen = 8,
        Keyboard = 16,
        KeyboardHidden = 32,
        Navigation = 64,
        Orientation = 128,
        ScreenLayout = 256,
        UiMode = 512,
        ScreenSize = 1024,
        SmallestScreenSize = 2048,
        Density = 4096,
        LayoutDirection = 8192,
        FontScale = 1073741824,
    }

    [Register("android/content/pm/PackageManager", DoNotGenerateAcw = true)]
    public class PackageManager : Java.Lang.Object
    {
        public const string FeatureLocationGps = "android.hardware.location.gps";
        public const string FeatureLocationNetwork = "android.hardware.location.network";
        public const string FeatureSensorAccelerometer = "android.hardware.sensor.accelerometer";
        public const string FeatureSensorCompass = "android.hardware.sensor.compass";

        private static readonly object s_lock = new object();
        private static readonly HashSet<string> s_features = new HashSet<string>(DefaultFeatures);
        private static readonly HashSet<string> s_granted = new HashSet<string>();

        internal static readonly PackageManager Instance = new PackageManager();

        private static IEnumerable<string> DefaultFeatures =>
            new[] { FeatureLocationGps, FeatureSensorAccelerometer, FeatureSensorCompass };

        public virtual bool HasSystemFeature(string name)
        {
            lock (s_lock)
            {
                return s_features.Contains(name);
            }
        }

        // Stand-in controls: what the device has and what the user has granted.

        /// <summary>Stand-in control: the system features present (default: gps, accelerometer, compass).</summary>
        public static IReadOnlyCollection<string> SystemFeatures
        {
            get
            {
                lock (s_lock)
                {
                    return s_features.ToArray();
                }
            }
        }

        /// <summary>Stand-in control: adds or removes a system feature, e.g. FeatureLocationGps.</summary>
        public static void SetSystemFeature(string feature, bool present)
        {
            lock (s_lock)
            {
                if (present)
                {
                    s_features.Add(feature);
                }
                else
                {
                    s_features.Remove(feature);
                }
            }
        }

        /// <summary>Stand-in control: the runtime permissions granted to the app (default: none).</summary>
        public static IReadOnlyCollection<string> GrantedPermissions
        {
            get
            {
                lock (s_lock)
                {
                    return s_granted.ToArray();
                }
            }
        }

        /// <summary>Stand-in control: grants or revokes a permission, e.g. Manifest.Permission.AccessFineLocation.</summary>
        public static void SetPermissionGranted(string permission, bool granted)
        {
            lock (s_lock)
            {
                if (granted)
                {
                    s_granted.Add(permission);
                }
                else
                {
                    s_granted.Remove(permission);
                }
            }
        }

        internal static bool IsPermissionGranted(string permission)
        {
            lock (s_lock)
            {
                return s_granted.Contains(permission);
            }
        }

        internal static void Reset()
        {
            lock (s_lock)
            {
                s_features.Clear();
                s_features.UnionWith(DefaultFeatures);
                s_granted.Clear();
            }
        }
    }
}

namespace Android.Content.Res
{
    [Register("android/content/res/Resources", DoNotGenerateAcw = true)]
    public class Resources : Java.Lang.Object
    {
        private static readonly Resources s_system = new Resources();

        /// <summary>The process's resources; every Context answers with these.</summary>
        public static Resources System => s_system;

        /// <summary>Stand-in control: DisplayMetrics.Density is settable (default 2.0).</summary>
        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();
    }
}

namespace Android.Support.V4.Content
{
    [Register("android/support/v4/content/ContextCompat", DoNotGenerateAcw = true)]
    public class ContextCompat : Java.Lang.Object
    {
        /// <summary>(int)Permission.Granted if the permission is in the granted set, else (int)Permission.Denied.</summary>
        public static int CheckSelfPermission(Context context, string permission)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }
            return (int)context.CheckSelfPermission(permission);
        }
    }
}
