/*
 * Hidden AbsoluteLayout that slides its first child down into view and back up out of it; each
 * method acts only when visibility allows, so repeated calls do nothing.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Elverex.AnyMap
{
    internal class PopupLayout : AbsoluteLayout
    {
        public PopupLayout() : base()
        {
            IsVisible = false;
        }

        public async Task SlideDown()
        {
            if (!IsVisible)
            {
                var child = Children[0];
                // The child starts one height above the top: with HeightRequest 200 it is laid out
                // at Y -200, then translated 200 down to 0.
                var bounds = new Rectangle(0.5, -HeightRequest, WidthRequest, HeightRequest);
                SetLayoutBounds(child, bounds);
                SetLayoutFlags(child, AbsoluteLayoutFlags.XProportional);
                IsVisible = true;
                await Task.Delay(500);
                await child.TranslateTo(bounds.Left, bounds.Height, 1000, Easing.CubicOut);
            }
        }

        public async Task SlideOut()
        {
            if (IsVisible)
            {
                await Children[0].TranslateTo(X, 0, 500, Easing.CubicIn);
                await Task.Delay(100);
                IsVisible = false;
            }
        }
    }
}
