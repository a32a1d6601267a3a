/*
 * Service that PlatformService starts and binds. Binding returns a TestServiceBinder that exposes
 * the service instance, and TestServiceConnection keeps that binder until the service disconnects.
 * KeepAlive is a slot that holders of the binder can use to attach an object to the running
 * service.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Elverex.AnyMap.Droid
{
  [Service]
  public class TestService : Service
  {
    public IBinder Binder { get; private set; }

    [return: GeneratedEnum]
    public override StartCommandResult OnStartCommand(Intent intent, [GeneratedEnum] StartCommandFlags flags, int startId)
    {
      return base.OnStartCommand(intent, flags, startId);
    }

    public override IBinder OnBind(Intent intent)
    {
      // The binder is stored in Binder as well as returned, so the service can hand out the same
      // object later.
      Binder = new TestServiceBinder(this);
      return Binder;
    }

    public object KeepAlive { get; set; }
  }

  public class TestServiceBinder : Binder
  {
    public TestService Service { get; private set; }

    public TestServiceBinder(TestService service)
    {
      this.Service = service;
    }
  }

  public class TestServiceConnection : Java.Lang.Object, IServiceConnection
  {
    public TestServiceBinder Binder { get; private set; }

    public void OnServiceConnected(ComponentName name, IBinder service)
    {
      // The cast works because the service runs in the same process and the binder is the object
      // that OnBind returned, not a proxy.
      Binder = (TestServiceBinder)service;
    }

    public void OnServiceDisconnected(ComponentName name)
    {
      // Cleared when the service connection is lost, so Binder is null until the system connects
      // again.
      Binder = null;
    }
  }
}
