using Android.Content;
using Elverex.AnyMap.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(MenuImage), typeof(MenuImageRenderer))]

namespace Elverex.AnyMap.Droid
{
  /// <summary>
  /// Gives a MenuImage its native view, the anchor PlatformService.ShowMenu opens a popup menu at.
  /// </summary>
  public class MenuImageRenderer : ImageRenderer
  {
    public MenuImageRenderer(Context context) : base(context)
    {
    }

    protected override void OnElementChanged(ElementChangedEventArgs<Image> e)
    {
      base.OnElementChanged(e);

      if (e.OldElement is MenuImage oldImage)
      {
        oldImage.NativeView = null;
      }
      if (e.NewElement is MenuImage newImage)
      {
        newImage.NativeView = Control;
      }
    }
  }
}
