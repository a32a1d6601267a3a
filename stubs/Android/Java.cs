// Stand-in for Java.Lang, Java.IO and Java.Interop (Mono.Android): the managed side of Java
// objects (Java.Lang.Object, Java.Lang.Exception), Java strings, files and the Export attribute.
// Each object gets a fake handle from the stand-in VM in Runtime.cs and is registered there as
// that handle's managed peer, so Object.GetObject<T> finds it again.
using System;
using System.Reflection;
using Android.Runtime;

namespace Java.Lang
{
    [Register("java/lang/Object", DoNotGenerateAcw = true)]
    public class Object : IJavaObject, IDisposable
    {
        private IntPtr _handle;

        /// <summary>Creates the Java peer of a managed object.</summary>
        public Object()
        {
            SetHandle(JNIEnv.StartCreateInstance(GetType(), "()V"), JniHandleOwnership.TransferLocalRef);
        }

        /// <summary>Wraps an existing Java object; IntPtr.Zero leaves the handle to be set later.</summary>
        public Object(IntPtr handle, JniHandleOwnership transfer)
        {
            if (handle != IntPtr.Zero)
            {
                SetHandle(handle, transfer);
            }
        }

        public IntPtr Handle => _handle;

        protected virtual IntPtr ThresholdClass => JNIEnv.FindClass("java/lang/Object");

        protected virtual Type ThresholdType => typeof(Object);

        protected void SetHandle(IntPtr value, JniHandleOwnership transfer)
        {
            if (_handle != IntPtr.Zero)
            {
                JNIEnv.UnregisterPeer(_handle, this);
            }
            _handle = value;
            JNIEnv.RegisterPeer(value, this);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_handle != IntPtr.Zero)
            {
                // Only the handle's peer entry is dropped here; Mono.Android also releases the JNI
                // reference behind the handle.
                JNIEnv.UnregisterPeer(_handle, this);
                _handle = IntPtr.Zero;
            }
        }

        public static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer) where T : class
        {
            return Peers.Get<T>(handle, transfer);
        }

        public static T GetObject<T>(IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class
        {
            return Peers.Get<T>(handle, transfer);
        }
    }

    [Register("java/lang/Throwable", DoNotGenerateAcw = true)]
    public class Throwable : System.Exception, IJavaObject
    {
        private IntPtr _handle;

        public Throwable()
        {
            SetHandle(JNIEnv.StartCreateInstance(GetType(), "()V"), JniHandleOwnership.TransferLocalRef);
        }

        public Throwable(string message) : base(message)
        {
            SetHandle(JNIEnv.StartCreateInstance(GetType(), "(Ljava/lang/String;)V"), JniHandleOwnership.TransferLocalRef);
        }

        protected Throwable(IntPtr javaReference, JniHandleOwnership transfer)
        {
            if (javaReference != IntPtr.Zero)
            {
                SetHandle(javaReference, transfer);
            }
        }

        public IntPtr Handle => _handle;

        protected virtual IntPtr ThresholdClass => JNIEnv.FindClass("java/lang/Throwable");

        protected virtual Type ThresholdType => typeof(Throwable);

        protected void SetHandle(IntPtr value, JniHandleOwnership transfer)
        {
            if (_handle != IntPtr.Zero)
            {
                JNIEnv.UnregisterPeer(_handle, this);
            }
            _handle = value;
            JNIEnv.RegisterPeer(value, this);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_handle != IntPtr.Zero)
            {
                JNIEnv.UnregisterPeer(_handle, this);
                _handle = IntPtr.Zero;
            }
        }
    }

    [Register("java/lang/Exception", DoNotGenerateAcw = true)]
    public class Exception : Throwable
    {
        public Exception()
        {
        }

        public Exception(string message) : base(message)
        {
        }

        protected Exception(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected override IntPtr ThresholdClass => JNIEnv.FindClass("java/lang/Exception");

        protected override Type ThresholdType => typeof(Exception);
    }

    [Register("java/lang/CharSequence", DoNotGenerateAcw = true)]
    public interface ICharSequence : IJavaObject
    {
    }

    [Register("java/lang/String", DoNotGenerateAcw = true)]
    public sealed class String : Object, ICharSequence
    {
        private readonly string _value;

        public String(string value)
        {
            _value = value ?? throw new ArgumentNullException(nameof(value));
        }

        public override string ToString() => _value;
    }

    /// <summary>Finds the managed peer of a handle, or wraps the Java object as the runtime does.</summary>
    internal static class Peers
    {
        internal static T Get<T>(IntPtr handle, JniHandleOwnership transfer) where T : class
        {
            if (handle == IntPtr.Zero)
            {
                return null;
            }
            object peer = JNIEnv.LookupPeer(handle);
            if (peer != null)
            {
                return peer as T ?? throw new InvalidCastException(
                    $"Unable to convert instance of type '{peer.GetType()}' to type '{typeof(T)}'.");
            }
            // No managed peer yet: wrap the Java object with the type's (IntPtr, JniHandleOwnership)
            // constructor, or with that of its Invoker type for interfaces and abstract classes.
            Type type = typeof(T);
            if (type.IsInterface || type.IsAbstract)
            {
                type = type.Assembly.GetType(type.FullName + "Invoker", false);
                if (type == null)
                {
                    // A missing Invoker type gives null here; Mono.Android throws
                    // NotSupportedException when it cannot activate a managed instance for a
                    // handle.
                    return null;
                }
            }
            ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                null, new[] { typeof(IntPtr), typeof(JniHandleOwnership) }, null);
            if (ctor == null)
            {
                // Likewise, a type without an (IntPtr, JniHandleOwnership) constructor gives null
                // here, where Mono.Android throws NotSupportedException.
                return null;
            }
            try
            {
                return (T)ctor.Invoke(new object[] { handle, transfer });
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                throw e.InnerException;
            }
        }
    }
}

namespace Java.IO
{
    [Register("java/io/File", DoNotGenerateAcw = true)]
    public class File : Java.Lang.Object
    {
        public File(string pathname)
        {
            Path = pathname ?? throw new ArgumentNullException(nameof(pathname));
        }

        public string Path { get; }

        public string AbsolutePath => System.IO.Path.GetFullPath(Path);

        public string Name => System.IO.Path.GetFileName(Path);

        public override string ToString() => Path;
    }
}

namespace Java.Interop
{
    /// <summary>Exports a managed method to Java under the given name.</summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor, AllowMultiple = false)]
    public sealed class ExportAttribute : Attribute
    {
        public ExportAttribute()
        {
        }

        public ExportAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
