/*
 * Carries out the IDirectoryService calls with System.IO against paths resolved under a root
 * folder given at construction.
 */
using System.IO;
using System.Linq;
using Elverex.AnyMap.Common.IO;
using Elverex.AnyMap.IO.Extensions;

namespace Elverex.AnyMap.Droid
{
  /// <summary>
  /// Folders under the Android files folder. Listings give bare names.
  /// </summary>
  class DirectoryService : IDirectoryService
  {
    private readonly string _root;

    public DirectoryService(string root)
    {
      _root = root;
    }

    public void CreateDirectory(string path) => Directory.CreateDirectory(FullPath(path));

    public bool Exists(string path) => Directory.Exists(FullPath(path));

    /// <summary>
    /// Path.GetFileName strips the folder, so callers must prefix the path again to open an entry.
    /// </summary>
    public string[] GetDirectories(string path) => Directory.GetDirectories(FullPath(path)).Select(Path.GetFileName).ToArray();

    /// <summary>
    /// searchPattern takes the "*.a;*.b" form of ApplySearchPattern.
    /// </summary>
    public string[] GetFiles(string path, string searchPattern) =>
      Directory.GetFiles(FullPath(path)).Select(Path.GetFileName).ApplySearchPattern(searchPattern).ToArray();

    /// <summary>
    /// Only one location is offered: internal storage at the root.
    /// </summary>
    public Common.IO.StorageLocation[] GetStorageLocations() => new[]
    {
      new Common.IO.StorageLocation { DisplayName = "Internal storage", PathName = _root, Type = Common.IO.StorageLocationType.Internal },
    };

    /// <summary>
    /// Combine is followed by GetFullPath, so "./LogFiles" under root R becomes R/LogFiles with the
    /// dot segment removed; an absolute path replaces the root.
    /// </summary>
    private string FullPath(string path) => Path.GetFullPath(Path.Combine(_root, path));
  }
}
