/*
 * A read-only view of a map: its name, its MapSource, and whether it is offline.
 */
namespace Elverex.AnyMap
{
    public interface IMap
    {
        bool IsOffline { get; }
        string Name { get; }
        MapSource Source { get; }
    }
}
