/*
 * Directory operations behind an interface: create, test for existence, list subdirectories or
 * files matching a pattern, and list storage locations.
 */
namespace Elverex.AnyMap.IO.Interfaces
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
