/*
 * Static facade that forwards directory queries and creation to a platform-specific
 * IDirectoryService. Every member passes its arguments straight through and returns the service's
 * result, so handling of missing paths or bad patterns is up to the registered implementation.
 */
using Elverex.AnyMap.IO.Interfaces;
using Xamarin.Forms;

namespace Elverex.AnyMap.IO
{
    public static class Directory
    {
        private static IDirectoryService _directoryHelper;

        static Directory()
        {
            // Resolved once, on first use of any member, and shared by every later call.
            _directoryHelper = DependencyService.Get<IDirectoryService>();
        }

        public static void CreateDirectory(string path)
        {
            _directoryHelper.CreateDirectory(path);
        }

        public static bool Exists(string path)
        {
            return _directoryHelper.Exists(path);
        }

        public static string[] GetDirectories(string path)
        {
            return _directoryHelper.GetDirectories(path);
        }

        public static string[] GetFiles(string path, string searchPattern)
        {
            return _directoryHelper.GetFiles(path, searchPattern);
        }

        public static StorageLocation[] GetStorageLocations()
        {
            return _directoryHelper.GetStorageLocations();
        }
    }
}
