using System;
using System.Collections.Generic;

namespace Elverex.AnyMap.Common
{
    /// <summary>
    /// The platform registers its services here at start (FileX and DirectoryX resolve theirs).
    /// </summary>
    public static class IOC
    {
        private static readonly Dictionary<Type, object> _services = new Dictionary<Type, object>();

        public static void Register<T>(T service)
        {
            lock (_services)
                _services[typeof(T)] = service;
        }

        /// <summary>
        /// Null when nothing is registered for T.
        /// </summary>
        public static T Resolve<T>()
        {
            lock (_services)
                return _services.TryGetValue(typeof(T), out object service) ? (T)service : default(T);
        }
    }
}
