/*
 * Static entry point for directory operations that forwards each call unchanged to an
 * IDirectoryService. The service comes from IOC.Resolve in the static constructor, which runs once
 * before the first member is used. That same instance then serves every later call, because the
 * field is never assigned anywhere else.
 */
namespace Elverex.AnyMap.Common.IO
{
    public static class DirectoryX
    {
        #region --> Private Static Variables <--

        private static IDirectoryService _directoryHelper;

        #endregion
        #region --> Constructor <--

        static DirectoryX()
        {
            _directoryHelper = IOC.Resolve<IDirectoryService>();
        }

        #endregion
        #region --> Public Static Methods <--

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

        #endregion
    }
}
