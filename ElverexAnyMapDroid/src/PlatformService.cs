/*
 * Android implementation of the shared platform services: hardware feature checks, permissions,
 * opening the store or a URL, popup menus, click sounds, and location. Location has two separate
 * paths. A one-shot request uses _singleListener and stops after the first fix. A continuous track
 * uses _trackListener and forwards every fix to _tracker. The constructor starts and binds
 * TestService. The Android calls go through MainActivity.Current, so that activity must exist
 * whenever these members are used.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Widget;
using Elverex.AnyMap.Common;
using Java.Lang;
using Xamarin.Forms;
using static Android.OS.Build;
using View = Xamarin.Forms.View;

namespace Elverex.AnyMap.Droid
{
  class PlatformService : IPlatformService, IAppPlatformService
  {
    /// <summary>
    /// A market: URI, which ActionView hands to whichever installed app handles that scheme.
    /// </summary>
    private const string STORE_LISTING_URL = "market://details?id=com.elverex.actimap";

    private GeoLocationListener _singleListener;
    private GeoLocationListener _trackListener;
    private LocationTracker _singleTracker;
    private LocationTracker _tracker;
    private TestServiceConnection _serviceConnection;

    /// <summary>
    /// Maps native popup items back to the shared MenuItems for the click handler. Each ShowMenu
    /// call replaces the map, so only the latest menu's items resolve.
    /// </summary>
    private Dictionary<Android.Views.IMenuItem, MenuItem> _menuDictionary;

    /// <summary>
    /// Starts TestService and then binds to it with AutoCreate. The binder reaches
    /// TestServiceConnection later, through its callback.
    /// </summary>
    public PlatformService()
    {
      if (_serviceConnection == null)
      {
        _serviceConnection = new TestServiceConnection();
        Intent intent = new Intent(MainActivity.Current, typeof(TestService));
        MainActivity.Current.StartService(intent);
        MainActivity.Current.BindService(intent, _serviceConnection, Bind.AutoCreate);
      }
    }

    #region IPlatformService

    bool IPlatformService.HasAccelerometer =>
      MainActivity.Current.PackageManager.HasSystemFeature(Android.Content.PM.PackageManager.FeatureSensorAccelerometer);

    bool IPlatformService.HasGps =>
      MainActivity.Current.PackageManager.HasSystemFeature(Android.Content.PM.PackageManager.FeatureLocationGps);

    bool IPlatformService.HasMagnetometer =>
      MainActivity.Current.PackageManager.HasSystemFeature(Android.Content.PM.PackageManager.FeatureSensorCompass);

    void IPlatformService.NavigateToStoreListing()
    {
      Intent intent = new Intent(Intent.ActionView);
      intent.SetData(Android.Net.Uri.Parse(STORE_LISTING_URL));
      MainActivity.Current.StartActivity(intent);
    }

    void IPlatformService.NavigateToUrl(string url)
    {
      Intent intent = new Intent(Intent.ActionView);
      intent.SetData(Android.Net.Uri.Parse(url));
      MainActivity.Current.StartActivity(intent);
    }

    /// <summary>
    /// Checks only and never prompts. Gps returns false when the device has no GPS hardware. Below
    /// Android M there are no runtime permissions, so the install-time grant counts as granted. Any
    /// other enum value throws ArgumentException.
    /// </summary>
    bool IAppPlatformService.PermissionGranted(Permissions permission)
    {
      string permissionString;
      switch (permission)
      {
        case Permissions.Gps:
          if (!((IPlatformService)this).HasGps)
          {
            return false;
          }
          permissionString = Android.Manifest.Permission.AccessFineLocation;
          break;
        case Permissions.Storage:
          permissionString = Android.Manifest.Permission.WriteExternalStorage;
          break;
        default:
          throw new System.ArgumentException("Invalid permission");
      }
      if (VERSION.SdkInt < BuildVersionCodes.M)
      {
        return true;
      }
      if (Android.Support.V4.Content.ContextCompat.CheckSelfPermission(MainActivity.Current, permissionString) == (int)Android.Content.PM.Permission.Granted)
      {
        return true;
      }
      return false;
    }

    void IPlatformService.PlayKeyboardClick()
    {
      var rootView = MainActivity.Current.FindViewById(Android.Resource.Id.Content);
      rootView.PlaySoundEffect(Android.Views.SoundEffects.Click);
    }

    Platform IPlatformService.Platform => Platform.Android;

    string IPlatformService.PlatformVersion => ((int)VERSION.SdkInt).ToString();

    /// <summary>
    /// A pending one-shot request is stopped and restarted for the new tracker. A newly created
    /// listener keeps the default threshold and interval of 0, so it asks for updates as often as
    /// the provider gives them.
    /// </summary>
    void IPlatformService.RequestCurrentLocation(LocationTracker tracker, bool gpsOnly)
    {
      _singleTracker = tracker;
      if (_singleListener == null)
      {
        _singleListener = new GeoLocationListener();
      }
      else
      {
        _singleListener.Stop();
      }
      _singleListener.LocationChanged += _singleListener_LocationChanged;
      _singleListener.LocationStatusChanged += _singleListener_StatusChanged;
      _singleListener.Start(gpsOnly);
    }

    /// <summary>
    /// Same checks as PermissionGranted, but when the permission is missing it asks through
    /// MainActivity.RequestPermission and returns that result. Everything runs on a thread-pool
    /// thread through Task.Run.
    /// </summary>
    Task<bool> IPlatformService.RequestPermissionAsync(Permissions permission)
    {
      return Task.Run<bool>(() =>
      {
        string permissionString;
        switch (permission)
        {
          case Permissions.Gps:
            if (!((IPlatformService)this).HasGps)
            {
              return false;
            }
            permissionString = Android.Manifest.Permission.AccessFineLocation;
            break;
          case Permissions.Storage:
            permissionString = Android.Manifest.Permission.WriteExternalStorage;
            break;
          default:
            throw new System.ArgumentException("Invalid permission");
        }
        if (VERSION.SdkInt < BuildVersionCodes.M)
        {
          return true;
        }
        if (Android.Support.V4.Content.ContextCompat.CheckSelfPermission(MainActivity.Current, permissionString) == (int)Android.Content.PM.Permission.Granted)
        {
          return true;
        }
        return MainActivity.Current.RequestPermission(permissionString);
      });
    }

    /// <summary>
    /// The menu is shown only for a MenuImage anchor, because the popup needs its native view; any
    /// other anchor shows nothing. Each item text is wrapped in Java.Lang.String because Menu.Add
    /// takes a Java char sequence.
    /// </summary>
    void IPlatformService.ShowMenu(IEnumerable<MenuItem> menuItems, View anchor)
    {
      _menuDictionary = new Dictionary<Android.Views.IMenuItem, MenuItem>();
      if (anchor is MenuImage)
      {
        var popupMenu = new PopupMenu(MainActivity.Current, (Android.Views.View)((MenuImage)anchor).NativeView);
        foreach (MenuItem source in menuItems)
        {
          Android.Views.IMenuItem target = popupMenu.Menu.Add(new Java.Lang.String(source.Text));
          _menuDictionary.Add(target, source);
        }
        popupMenu.MenuItemClick += Menu_MenuItemClick;
        popupMenu.Show();
      }
    }

    void IPlatformService.ShowModalBackButton()
    {
    }

    #endregion

    #region IAppPlatformService

    /// <summary>
    /// Any running track is stopped first, so at most one track listener is active. The track is
    /// GPS-only, so with GPS disabled the tracker receives status events but no fixes.
    /// </summary>
    void IAppPlatformService.StartCurrentLocationTrack(LocationTracker tracker, int interval, int movementThreshold)
    {
      if (_trackListener != null)
      {
        ((IAppPlatformService)this).StopCurrentLocationTrack(_tracker);
      }
      _tracker = tracker;
      _trackListener = new GeoLocationListener
      {
        MovementThreshold = movementThreshold,
        ReportInterval = interval
      };
      _trackListener.LocationChanged += _trackListener_LocationChanged;
      _trackListener.LocationStatusChanged += _trackListener_StatusChanged;
      _trackListener.Start(gpsOnly: true);
    }

    /// <summary>
    /// Stops whichever track is active, whatever tracker is passed. Handlers are detached so a
    /// stopped listener can no longer call into a cleared _tracker.
    /// </summary>
    void IAppPlatformService.StopCurrentLocationTrack(LocationTracker tracker)
    {
      if (_trackListener != null)
      {
        _trackListener.Stop();
        _trackListener.LocationChanged -= _trackListener_LocationChanged;
        _trackListener.LocationStatusChanged -= _trackListener_StatusChanged;
      }
      _trackListener = null;
      _tracker = null;
    }

    void IAppPlatformService.StartRecordingService()
    {
      MainActivity.Current.StartRecordingService();
    }

    void IAppPlatformService.StopRecordingService()
    {
      MainActivity.Current.StopRecordingService();
    }

    #endregion

    private void Menu_MenuItemClick(object sender, PopupMenu.MenuItemClickEventArgs e)
    {
      if (_menuDictionary.TryGetValue(e.Item, out MenuItem source))
      {
        // Runs the selected item's command with its parameter.
        source.Command.Execute(source.CommandParameter);
      }
    }

    /// <summary>
    /// The first fix ends the one-shot request. The listener is stopped and the field cleared
    /// before the tracker is notified, so a fix that arrives later finds null and is ignored.
    /// </summary>
    private void _singleListener_LocationChanged(object sender, LocationEventArgs e)
    {
      if (_singleListener != null)
      {
        _singleListener.Stop();
        _singleListener = null;
        _singleTracker.OnLocationRetrieved(e.Location);
        _singleTracker = null;
      }
    }

    /// <summary>
    /// Status is forwarded only while a one-shot request is still pending.
    /// </summary>
    private void _singleListener_StatusChanged(object sender, LocationStatusEventArgs e)
    {
      if (_singleListener != null)
      {
        _singleTracker.OnStatusChanged(e.GpsAvailable, e.NetworkAvailable);
      }
    }

    /// <summary>
    /// Every fix during a track is passed on together with its speed, which may be null.
    /// </summary>
    private void _trackListener_LocationChanged(object sender, LocationEventArgs e)
    {
      _tracker.OnLocationChanged(e.Location, e.Speed);
    }

    private void _trackListener_StatusChanged(object sender, LocationStatusEventArgs e)
    {
      _tracker.OnStatusChanged(e.GpsAvailable, e.NetworkAvailable);
    }
  }
}
