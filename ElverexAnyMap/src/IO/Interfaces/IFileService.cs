/*
 * File operations behind an interface: copy, delete and existence checks by path, plus create,
 * open and read, which return streams, and share; Open takes the library's own FileMode.
 */
using System.IO;

namespace Elverex.AnyMap.IO.Interfaces
{
    public interface IFileService
    {
        void Copy(string sourceFileName, string destFileName);
        Stream Create(string path);
        void Delete(string path);
        bool Exists(string path);
        Stream Open(string path, FileMode mode);
        Stream OpenRead(string path);
        void Share(string path);
    }
}
