using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Elverex.AnyMap.Common;
using Elverex.AnyMap.Common.IO;
using Elverex.AnyMap.Droid;
using Xamarin.Forms;

[assembly: Dependency(typeof(PlatformService))]
[assembly: Dependency(typeof(MagnetometerService))]

namespace Elverex.AnyMap.Droid
{
  /// <summary>
  /// The app's start: Forms and the platform services come up, then the App is loaded.
  /// </summary>
  [Activity(Label = "AnyMap", MainLauncher = true)]
  public class MainActivity : Xamarin.Forms.Platform.Android.FormsApplicationActivity
  {
    private const int PERMISSION_REQUEST = 1;

    private TaskCompletionSource<bool> _permissionAnswer;

    public static MainActivity Current { get; private set; }

    protected override void OnCreate(Bundle bundle)
    {
      Current = this;
      base.OnCreate(bundle);

      Forms.Init(this, bundle);

      var root = FilesDir.AbsolutePath;
      IOC.Register<IFileService>(new FileService(root));
      IOC.Register<IDirectoryService>(new DirectoryService(root));

      LoadApplication(new App());
    }

    /// <summary>
    /// Asks the user for the permission and waits for the answer, so it must not run on the main
    /// thread.
    /// </summary>
    public bool RequestPermission(string permission)
    {
      var answer = new TaskCompletionSource<bool>();
      _permissionAnswer = answer;
      RequestPermissions(new[] { permission }, PERMISSION_REQUEST);
      return answer.Task.Result;
    }

    public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
    {
      if (requestCode == PERMISSION_REQUEST)
      {
        _permissionAnswer?.TrySetResult(grantResults.Length > 0 && grantResults[0] == Permission.Granted);
      }
    }

    public void StartRecordingService()
    {
      StartService(new Intent(this, typeof(RecordingService)));
    }

    public void StopRecordingService()
    {
      StopService(new Intent(this, typeof(RecordingService)));
    }
  }
}
