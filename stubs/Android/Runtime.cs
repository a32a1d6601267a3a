// Stand-in for Android.Runtime (Mono.Android): the JNI layer that generated Java bindings call
// (JNIEnv, JValue, JNINativeWrapper, RegisterAttribute, JniHandleOwnership). There is no Java VM
// here: handles are fake non-zero numbers from a counter, strings are kept in a table so
// NewString/GetString round-trip, managed peers are found by handle, and every Call*Method
// answers false / 0 / IntPtr.Zero (so a Java licence policy behind it always refuses).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace Android.Runtime
{
    /// <summary>A managed object that has a Java peer.</summary>
    public interface IJavaObject : IDisposable
    {
        IntPtr Handle { get; }
    }

    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
        TransferGlobalRef = 2,
    }

    /// <summary>Marks a parameter or return value whose int constants were turned into an enum.</summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    /// <summary>Ties a managed member or type to its Java name and signature.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Constructor
        | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name)
        {
            Name = name;
        }

        public RegisterAttribute(string name, string signature, string connector)
        {
            Name = name;
            Signature = signature;
            Connector = connector;
        }

        public string Name { get; }
        public string Signature { get; set; }
        public string Connector { get; set; }
        public bool DoNotGenerateAcw { get; set; }
    }

    /// <summary>One JNI argument: a Java primitive or an object reference, 8 bytes.</summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Explicit)]
    public struct JValue
    {
        /// <summary>
        /// Only boolean, int, long and reference slots exist here; Mono.Android's JValue also has
        /// byte, char, short, float and double constructors.
        /// </summary>
        [System.Runtime.InteropServices.FieldOffset(0)] internal bool z;
        [System.Runtime.InteropServices.FieldOffset(0)] internal int i;
        [System.Runtime.InteropServices.FieldOffset(0)] internal long j;
        [System.Runtime.InteropServices.FieldOffset(0)] internal IntPtr l;

        public JValue(bool value)
        {
            this = default;
            z = value;
        }

        public JValue(int value)
        {
            this = default;
            i = value;
        }

        public JValue(long value)
        {
            this = default;
            j = value;
        }

        public JValue(IntPtr value)
        {
            this = default;
            l = value;
        }

        public JValue(IJavaObject value)
        {
            this = default;
            l = value == null ? IntPtr.Zero : value.Handle;
        }
    }

    public static class JNINativeWrapper
    {
        /// <summary>On a device this wraps the delegate for calls from Java; here it is returned as is.</summary>
        public static Delegate CreateDelegate(Delegate dlg)
        {
            if (dlg == null)
            {
                throw new ArgumentNullException(nameof(dlg));
            }
            return dlg;
        }
    }

    /// <summary>
    /// The JNI calls the binding makes, against a plain stand-in VM (see the top of this file).
    /// </summary>
    public static unsafe class JNIEnv
    {
        private sealed class HandleInfo
        {
            public IntPtr Class;
            public WeakReference<object> Peer;
        }

        private static readonly object s_lock = new object();
        private static long s_lastHandle = 0x10000;
        private static int s_registrations;
        private static readonly Dictionary<IntPtr, string> s_strings = new Dictionary<IntPtr, string>();
        private static readonly Dictionary<string, IntPtr> s_classes = new Dictionary<string, IntPtr>();
        private static readonly Dictionary<IntPtr, string> s_classNames = new Dictionary<IntPtr, string>();
        private static readonly Dictionary<string, IntPtr> s_methods = new Dictionary<string, IntPtr>();
        private static readonly Dictionary<IntPtr, HandleInfo> s_objects = new Dictionary<IntPtr, HandleInfo>();

        internal static IntPtr NewHandle()
        {
            return new IntPtr(Interlocked.Add(ref s_lastHandle, 8));
        }

        public static IntPtr FindClass(string classname)
        {
            if (string.IsNullOrEmpty(classname))
            {
                throw new ArgumentNullException(nameof(classname));
            }
            string name = classname.Replace('.', '/');
            lock (s_lock)
            {
                // Any class name gets a handle here, even one that exists nowhere; on a device an
                // unknown class makes FindClass throw.
                if (!s_classes.TryGetValue(name, out IntPtr handle))
                {
                    handle = NewHandle();
                    s_classes.Add(name, handle);
                    s_classNames.Add(handle, name);
                }
                return handle;
            }
        }

        public static IntPtr FindClass(string className, ref IntPtr cachedJniClassHandle)
        {
            if (cachedJniClassHandle == IntPtr.Zero)
            {
                cachedJniClassHandle = FindClass(className);
            }
            return cachedJniClassHandle;
        }

        public static IntPtr GetMethodID(IntPtr kls, string name, string signature)
        {
            string key = kls.ToInt64() + ":" + name + signature;
            lock (s_lock)
            {
                // Any name and signature get a method ID here; on a device an unknown method makes
                // GetMethodID throw Java.Lang.NoSuchMethodError.
                if (!s_methods.TryGetValue(key, out IntPtr id))
                {
                    id = NewHandle();
                    s_methods.Add(key, id);
                }
                return id;
            }
        }

        public static IntPtr NewString(string text)
        {
            if (text == null)
            {
                return IntPtr.Zero;
            }
            IntPtr handle = NewHandle();
            lock (s_lock)
            {
                s_strings.Add(handle, text);
            }
            return handle;
        }

        public static string GetString(IntPtr value, JniHandleOwnership transfer)
        {
            if (value == IntPtr.Zero)
            {
                return null;
            }
            lock (s_lock)
            {
                s_strings.TryGetValue(value, out string text);
                if (transfer != JniHandleOwnership.DoNotTransfer)
                {
                    s_strings.Remove(value);
                }
                return text;
            }
        }

        public static void DeleteLocalRef(IntPtr jobject)
        {
            lock (s_lock)
            {
                // Local and global references are not told apart here: deleting either one only
                // drops a string entry, and object handles stay valid afterwards.
                s_strings.Remove(jobject);
            }
        }

        public static void DeleteGlobalRef(IntPtr jobject)
        {
            DeleteLocalRef(jobject);
        }

        public static IntPtr NewGlobalRef(IntPtr jobject)
        {
            if (jobject == IntPtr.Zero)
            {
                return IntPtr.Zero;
            }
            lock (s_lock)
            {
                if (s_strings.TryGetValue(jobject, out string text))
                {
                    IntPtr copy = NewHandle();
                    s_strings.Add(copy, text);
                    return copy;
                }
            }
            // A handle that is not a string comes back unchanged here, whereas JNI's NewGlobalRef
            // returns a new global reference.
            return jobject;
        }

        public static IntPtr GetObjectClass(IntPtr jobject)
        {
            if (jobject == IntPtr.Zero)
            {
                return IntPtr.Zero;
            }
            lock (s_lock)
            {
                if (s_strings.ContainsKey(jobject))
                {
                    return FindClass("java/lang/String");
                }
                if (s_objects.TryGetValue(jobject, out HandleInfo info) && info.Class != IntPtr.Zero)
                {
                    return info.Class;
                }
            }
            return FindClass("java/lang/Object");
        }

        /// <summary>The stand-in VM knows no class hierarchy: every live object is taken to be an instance.</summary>
        public static bool IsInstanceOf(IntPtr obj, IntPtr clazz)
        {
            return obj != IntPtr.Zero && clazz != IntPtr.Zero;
        }

        public static string GetClassNameFromInstance(IntPtr jobject)
        {
            IntPtr cls = GetObjectClass(jobject);
            lock (s_lock)
            {
                return s_classNames.TryGetValue(cls, out string name) ? name.Replace('/', '.') : null;
            }
        }

        public static IntPtr StartCreateInstance(Type type, string jniCtorSignature, JValue* constructorParameters)
        {
            // The constructor signature and arguments are ignored here, so no Java constructor
            // runs; the new handle only records its class.
            return NewObject(FindClass(JavaClassName(type)));
        }

        public static IntPtr StartCreateInstance(Type type, string jniCtorSignature)
        {
            return StartCreateInstance(type, jniCtorSignature, null);
        }

        public static IntPtr StartCreateInstance(IntPtr jclass, IntPtr constructorId, JValue* constructorParameters)
        {
            return NewObject(jclass);
        }

        public static IntPtr StartCreateInstance(IntPtr jclass, IntPtr constructorId)
        {
            return StartCreateInstance(jclass, constructorId, null);
        }

        /// <summary>
        /// These overloads do nothing here; in Mono.Android, FinishCreateInstance is the call that
        /// runs the Java constructor on the instance that StartCreateInstance allocated.
        /// </summary>
        public static void FinishCreateInstance(IntPtr instance, string jniCtorSignature, JValue* constructorParameters)
        {
        }

        public static void FinishCreateInstance(IntPtr instance, string jniCtorSignature)
        {
        }

        public static void FinishCreateInstance(IntPtr instance, IntPtr jclass, IntPtr constructorId, JValue* constructorParameters)
        {
        }

        public static void FinishCreateInstance(IntPtr instance, IntPtr jclass, IntPtr constructorId)
        {
        }

        // The Java methods behind every call answer nothing: false, 0 or a null reference.

        public static bool CallBooleanMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) => false;
        public static bool CallBooleanMethod(IntPtr jobject, IntPtr jmethod) => false;
        public static long CallLongMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) => 0;
        public static long CallLongMethod(IntPtr jobject, IntPtr jmethod) => 0;
        public static void CallVoidMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) { }
        public static void CallVoidMethod(IntPtr jobject, IntPtr jmethod) { }
        public static IntPtr CallObjectMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) => IntPtr.Zero;
        public static IntPtr CallObjectMethod(IntPtr jobject, IntPtr jmethod) => IntPtr.Zero;

        public static bool CallNonvirtualBooleanMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, JValue* parms) => false;
        public static bool CallNonvirtualBooleanMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod) => false;
        public static long CallNonvirtualLongMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, JValue* parms) => 0;
        public static long CallNonvirtualLongMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod) => 0;
        public static void CallNonvirtualVoidMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, JValue* parms) { }
        public static void CallNonvirtualVoidMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod) { }
        public static IntPtr CallNonvirtualObjectMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, JValue* parms) => IntPtr.Zero;
        public static IntPtr CallNonvirtualObjectMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod) => IntPtr.Zero;

        // Peer bookkeeping used by Java.Lang.Object and Java.Lang.Throwable.

        internal static IntPtr NewObject(IntPtr jclass)
        {
            IntPtr handle = NewHandle();
            lock (s_lock)
            {
                s_objects[handle] = new HandleInfo { Class = jclass };
            }
            return handle;
        }

        internal static string JavaClassName(Type type)
        {
            RegisterAttribute register = type.GetCustomAttribute<RegisterAttribute>(false);
            return register != null ? register.Name : (type.FullName ?? type.Name).Replace('.', '/').Replace('+', '$');
        }

        internal static void RegisterPeer(IntPtr handle, object peer)
        {
            if (handle == IntPtr.Zero)
            {
                return;
            }
            lock (s_lock)
            {
                if (!s_objects.TryGetValue(handle, out HandleInfo info))
                {
                    info = new HandleInfo { Class = FindClass(JavaClassName(peer.GetType())) };
                    s_objects.Add(handle, info);
                }
                info.Peer = new WeakReference<object>(peer);
                if (++s_registrations % 4096 == 0)
                {
                    // Drops the entries of peers that were collected without being disposed.
                    var dead = new List<IntPtr>();
                    foreach (KeyValuePair<IntPtr, HandleInfo> entry in s_objects)
                    {
                        if (entry.Value.Peer != null && !entry.Value.Peer.TryGetTarget(out _))
                        {
                            dead.Add(entry.Key);
                        }
                    }
                    foreach (IntPtr key in dead)
                    {
                        s_objects.Remove(key);
                    }
                }
            }
        }

        internal static void UnregisterPeer(IntPtr handle, object peer)
        {
            lock (s_lock)
            {
                if (s_objects.TryGetValue(handle, out HandleInfo info)
                    && (info.Peer == null || !info.Peer.TryGetTarget(out object current) || ReferenceEquals(current, peer)))
                {
                    s_objects.Remove(handle);
                }
            }
        }

        internal static object LookupPeer(IntPtr handle)
        {
            lock (s_lock)
            {
                if (s_objects.TryGetValue(handle, out HandleInfo info) && info.Peer != null && info.Peer.TryGetTarget(out object peer))
                {
                    return peer;
                }
                return null;
            }
        }
    }

    /// <summary>
    /// The stand-in for Android's main (UI) thread: work the device would run on its main looper
    /// (Xamarin.Forms main-thread calls, timers, animation ticks, device callbacks) runs under one
    /// re-entrant lock, so it runs one piece at a time and in order.
    /// </summary>
    internal static class MainThread
    {
        internal static readonly object Lock = new object();

        internal static void Run(Action action)
        {
            lock (Lock)
            {
                action();
            }
        }

        internal static T Run<T>(Func<T> func)
        {
            lock (Lock)
            {
                return func();
            }
        }
    }
}
