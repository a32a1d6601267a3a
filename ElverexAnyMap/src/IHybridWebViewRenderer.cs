/*
 * A renderer contract that is passed the new width and height when the hosting view's size
 * changes.
 */
namespace Elverex.AnyMap
{
    public interface IHybridWebViewRenderer
    {
        void SizeChanged(double width, double height);
    }
}
