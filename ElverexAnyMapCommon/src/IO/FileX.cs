/*
 * Static entry point for file operations: each call goes unchanged to an IFileService resolved
 * once through IOC.Resolve in the static constructor. Uniqueify adds its own logic and uses that
 * service's Exists to pick a file name not yet taken in a folder.
 */
using System.IO;


namespace Elverex.AnyMap.Common.IO
{
    public static class FileX
    {
        #region --> Private Static Variables <--

        private static IFileService    _fileHelper;

        #endregion
        #region --> Constructor <--

        static FileX()
        {
            _fileHelper = IOC.Resolve<IFileService>();
        }

        #endregion
        #region --> Public Static Methods <--

        public static void Copy(string sourceFileName, string destFileName)
        {
            _fileHelper.Copy(sourceFileName, destFileName);
        }


        public static Stream Create(string path)
        {
            return _fileHelper.Create(path);
        }


        public static void Delete(string path)
        {
            _fileHelper.Delete(path);
        }


        public static bool Exists(string path)
        {
            return _fileHelper.Exists(path);
        }


        public static Stream Open(string path, FileMode mode)
        {
            return _fileHelper.Open(path, mode);
        }


        public static Stream OpenRead(string path)
        {
            return _fileHelper.OpenRead(path);
        }


        public static void Share(string path)
        {
            _fileHelper.Share(path);
        }


        /// <summary>
        /// Returns only the file name, not the joined path. For example, given "Track.GPX" where
        /// "Track.gpx" and "Track (2).gpx" exist, x=1 tries "Track.gpx", x=2 tries "Track (2).gpx",
        /// and x=3 returns "Track (3).gpx". The suffix "(1)" is never produced.
        /// </summary>
        public static string Uniqueify(string path, string fileName)
        {
            var name = Path.GetFileNameWithoutExtension(fileName);
            // The extension is lower-cased for both the existence check and the returned name.
            var ext  = Path.GetExtension(fileName).ToLowerInvariant();
            int x    = 0;
            string result;

            do
            {
                result = ++x == 1 ? name : string.Format("{0} ({1})", name, x);
            }
            while (Exists(path + "/" + result + ext));

            return (result + ext);
        }

        #endregion
    }
}
