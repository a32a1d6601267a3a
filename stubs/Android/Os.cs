// Stand-in for Android.OS, Android.Net, Android.Util and Android.Media (Mono.Android): bundles,
// binders, the SDK level (settable by the host or a test), URIs, logging and display metrics.
using System;
using Android.Runtime;

namespace Android.OS
{
    [Register("android/os/Bundle", DoNotGenerateAcw = true)]
    public sealed class Bundle : Java.Lang.Object
    {
    }

    [Register("android/os/IBinder", DoNotGenerateAcw = true)]
    public interface IBinder : IJavaObject
    {
    }

    [Register("android/os/Binder", DoNotGenerateAcw = true)]
    public class Binder : Java.Lang.Object, IBinder
    {
    }

    public enum BuildVersionCodes
    {
        IceCreamSandwich = 14,
        IceCreamSandwichMr1 = 15,
        JellyBean = 16,
        JellyBeanMr1 = 17,
        JellyBeanMr2 = 18,
        Kitkat = 19,
        KitkatWatch = 20,
        Lollipop = 21,
        LollipopMr1 = 22,
        M = 23,
        N = 24,
        NMr1 = 25,
        O = 26,
        OMr1 = 27,
        P = 28,
        Q = 29,
        R = 30,
    }

    [Register("android/os/Build", DoNotGenerateAcw = true)]
    public class Build : Java.Lang.Object
    {
        public class VERSION : Java.Lang.Object
        {
            internal const BuildVersionCodes DefaultSdkInt = BuildVersionCodes.O;

            private static volatile BuildVersionCodes s_sdkInt = DefaultSdkInt;

            /// <summary>The device's API level. Stand-in control: settable; default O (26).</summary>
            public static BuildVersionCodes SdkInt
            {
                get => s_sdkInt;
                set => s_sdkInt = value;
            }
        }
    }
}

namespace Android.Net
{
    [Register("android/net/Uri", DoNotGenerateAcw = true)]
    public class Uri : Java.Lang.Object
    {
        private readonly string _text;

        private Uri(string text)
        {
            _text = text;
        }

        public static Uri Parse(string uriString)
        {
            return new Uri(uriString ?? throw new ArgumentNullException(nameof(uriString)));
        }

        /// <summary>The part before the first ':' ("market", "https"), or null.</summary>
        public string Scheme
        {
            get
            {
                int colon = _text.IndexOf(':');
                // A leading ':' gives null here, where Android's Uri gives an empty scheme.
                return colon > 0 ? _text.Substring(0, colon) : null;
            }
        }

        public override string ToString() => _text;
    }
}

namespace Android.Util
{
    /// <summary>Android's log; here each line goes to standard error.</summary>
    public static class Log
    {
        public static int Verbose(string tag, string msg) => Write("V", tag, msg);
        public static int Debug(string tag, string msg) => Write("D", tag, msg);
        public static int Info(string tag, string msg) => Write("I", tag, msg);
        public static int Warn(string tag, string msg) => Write("W", tag, msg);
        public static int Error(string tag, string msg) => Write("E", tag, msg);

        private static int Write(string level, string tag, string msg)
        {
            string line = level + "/" + tag + ": " + msg;
            Console.Error.WriteLine(line);
            // Returns the length in characters of the formatted line, so Debug("App", "hi") writes
            // "D/App: hi" and returns 9; Android returns the number of bytes written to its log.
            return line.Length;
        }
    }

    [Register("android/util/DisplayMetrics", DoNotGenerateAcw = true)]
    public class DisplayMetrics : Java.Lang.Object
    {
        internal const float DefaultDensity = 2.0f;

        /// <summary>Pixels per density-independent unit. Stand-in control: settable; default 2.0.</summary>
        public float Density { get; set; } = DefaultDensity;
    }
}

namespace Android.Media
{
    [Register("android/media/AudioManager", DoNotGenerateAcw = true)]
    public class AudioManager : Java.Lang.Object
    {
    }
}
