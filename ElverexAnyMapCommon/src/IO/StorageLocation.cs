/*
 * One storage area reported by GetStorageLocations: its display name, its path, and whether it is
 * internal or an SD card.
 */
namespace Elverex.AnyMap.Common.IO
{
	public enum StorageLocationType : int
	{
		Internal = 0,
		Sdcard = 1,
	}


    public class StorageLocation
	{
		public string DisplayName { get; set; }
		public string PathName { get; set; }
		public StorageLocationType Type { get; set; }
	}
}
