/*
 * Where files are stored: internal storage or an SD card.
 */
namespace Elverex.AnyMap
{
    public enum StorageLocationType
    {
        Internal,
        Sdcard
    }
}
