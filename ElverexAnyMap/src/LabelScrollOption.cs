/*
 * Immutable pair of display text and image name, both set only through the constructor.
 */
using Xamarin.Forms;

namespace Elverex.AnyMap
{
	public class LabelScrollOption
	{
		/// <summary>
		/// Text comes first, then image name, which is the reverse of the property order below.
		/// </summary>
		public LabelScrollOption (string text, string imageName)
		{
			Text = text;
			ImageName = imageName;
		}

		public string ImageName { get; private set; }
		public string Text { get; private set; }
	}
}
