/*
 * Carries the View a context menu is anchored to, fixed once at construction.
 */
using Xamarin.Forms;

namespace Elverex.AnyMap
{
	public class ContextMenuEventArgs
	{
		public ContextMenuEventArgs (View anchor)
		{
			Anchor = anchor;
		}

		public View Anchor { get; private set; }
	}
}
