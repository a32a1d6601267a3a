/*
 * Directory operations supplied by the platform, which DirectoryX forwards to, including the
 * storage areas available.
 */
namespace Elverex.AnyMap.Common.IO
{
	public interface IDirectoryService
	{
        void CreateDirectory(string path);
		bool Exists(string path);
        string[] GetDirectories(string path);
        string[] GetFiles(string path, string searchPattern);
        StorageLocation[] GetStorageLocations();
	}
}
