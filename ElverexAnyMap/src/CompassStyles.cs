/*
 * Two ways of drawing a compass: turning the needle or turning the dial.
 */
namespace Elverex.AnyMap
{
    public enum CompassStyles
    {
        RotatingNeedle,
        RotatingDial
    }
}
