using Xamarin.Forms;

namespace Elverex.AnyMap
{
	public class MenuImage : Image
	{
		/// <summary>
		/// Holds the platform view as a plain object, so callers must cast it themselves.
		/// </summary>
		public object NativeView {set;get;}
	}
}
