namespace Elverex.AnyMap.Droid
{
  /// <summary>
  /// Ids of the app's Android resources (Resources/), as the Android build generates them.
  /// </summary>
  public partial class Resource
  {
    public partial class Drawable
    {
      public const int walk2 = 0x7f020000;
    }
  }
}
