using System;
using Xamarin.Forms;
using System.Threading.Tasks;

namespace Elverex.AnyMap
{
    class PopupLayout : AbsoluteLayout
    {
        public PopupLayout()
        {
            IsVisible = false;
        }

        public async Task SlideDown()
        {
            if (!IsVisible)
            {
                // Requires at least one child before sliding.
                View child = Children[0];
                // X 0.5 is proportional, which centres the child; Y of -HeightRequest starts it
                // fully above the panel.
                Rectangle bounds = new Rectangle(0.5, -HeightRequest, WidthRequest, HeightRequest);
                AbsoluteLayout.SetLayoutBounds(child, bounds);
                AbsoluteLayout.SetLayoutFlags(child, AbsoluteLayoutFlags.XProportional);
                IsVisible = true;                
                await Task.Delay(500);
                // Translating down by HeightRequest ends the child at y 0, e.g. -200 plus 200.
                await child.TranslateTo(bounds.Left, bounds.Height, 1000, Easing.CubicOut);
            }
        }

        public async Task SlideOut()
        {
            if (IsVisible)
            {
                // Resetting the Y translation to 0 returns the child above the panel before
                // hiding.
                await Children[0].TranslateTo(this.X, 0, 500, Easing.CubicIn);
                await Task.Delay(100);
                IsVisible = false;
            }
        }
    }
}
