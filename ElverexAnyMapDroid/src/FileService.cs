using System.IO;
using Android.Content;
using Elverex.AnyMap.Common.IO;

namespace Elverex.AnyMap.Droid
{
  /// <summary>
  /// The app's files, under the Android files folder: paths such as "./GpxTracks/x.gpx" are
  /// relative to it.
  /// </summary>
  class FileService : IFileService
  {
    private readonly string _root;

    public FileService(string root)
    {
      _root = root;
    }

    public void Copy(string sourceFileName, string destFileName) => File.Copy(FullPath(sourceFileName), FullPath(destFileName), true);

    public Stream Create(string path) => File.Create(FullPath(path));

    public void Delete(string path) => File.Delete(FullPath(path));

    public bool Exists(string path) => File.Exists(FullPath(path));

    public Stream Open(string path, FileMode mode) => File.Open(FullPath(path), mode);

    public Stream OpenRead(string path) => File.OpenRead(FullPath(path));

    /// <summary>
    /// Offers the file to the apps that take a shared file.
    /// </summary>
    public void Share(string path)
    {
      Intent intent = new Intent(Intent.ActionSend);
      intent.SetData(Android.Net.Uri.Parse("file://" + FullPath(path)));
      MainActivity.Current.StartActivity(intent);
    }

    internal string FullPath(string path) => Path.GetFullPath(Path.Combine(_root, path));
  }
}
