/*
 * The app's two editions; their numeric values are set explicitly.
 */
namespace Elverex.AnyMap.Common
{
    public enum Edition
    {
        Trial = 0,
        Full  = 1,
    }
}
