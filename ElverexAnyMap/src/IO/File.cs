/*
 * Static facade forwarding file operations to an IFileService resolved once from
 * DependencyService. It also offers Uniqueify, which probes Exists with numbered names until it
 * finds a file name not yet used in a folder.
 */
using System;
using System.IO;
using Elverex.AnyMap.IO.Interfaces;
using Xamarin.Forms;

namespace Elverex.AnyMap.IO
{
    public static class File
    {
        private static IFileService _fileHelper;

        static File()
        {
            _fileHelper = DependencyService.Get<IFileService>();
        }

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

        public static string Uniqueify(string path, string fileName)
        {
            var i = 0;
            string result;
            var name = Path.GetFileNameWithoutExtension(fileName);
            // The extension is lowercased, so both the probed paths and the returned name use it;
            // "Map.PNG" becomes name "Map" and ext ".png".
            var ext = Path.GetExtension(fileName).ToLowerInvariant();

            do
            {
                // The first pass uses the bare name, so the sequence is "Map", "Map (2)", "Map
                // (3)", and "(1)" is never produced.
                result = ++i == 1 ? name : string.Format("{0} ({1})", name, i);
            }
            while (Exists(string.Format("{0}/{1}{2}", path, result, ext)));

            // Returns only the file name, without the folder path.
            return string.Format("{0}{1}", result, ext);
        }
    }
}
