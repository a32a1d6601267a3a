/*
 * Holds a storage location's display name, path and type as plain settable values.
 */
namespace Elverex.AnyMap {
    public class StorageLocation {
        public string DisplayName {
            get;
            set;
        }

        public string PathName {
            get;
            set;
        }

        public StorageLocationType Type {
            get;
            set;
        }
    }
}
