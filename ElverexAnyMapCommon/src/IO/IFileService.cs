/*
 * File operations supplied by the platform, which FileX forwards to unchanged; Create and the Open
 * methods hand back a Stream.
 */
using System.IO;

namespace Elverex.AnyMap.Common.IO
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
