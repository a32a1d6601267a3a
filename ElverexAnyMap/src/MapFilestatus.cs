/*
 * Status of a map file: complete, corrupt, or only partly present.
 */
namespace Elverex.AnyMap
{
    public enum MapFileStatus
    {
        Complete,
        Corrupt,
        Partial
    }
}
