/*
 * Groups two Xamarin.Forms colours, one for dialog text buttons and one for text entry.
 */
using Xamarin.Forms;

namespace Elverex.AnyMap
{
	public class ColourSettings
	{
		public Color DialogTextButton { get; set; }
		public Color TextEntry { get; set; }
	}
}
