/*
 * Xamarin.Forms Image extended with a public, untyped NativeView property.
 */
using Xamarin.Forms;

namespace Elverex.AnyMap
{
    public class MenuImage : Image
    {
        public object NativeView
        {
            get;
            set;
        }
    }
}
