/// <summary>
/// Exposes the build's source-control details as compile-time constants: branch, commit
/// identifiers, tag and version parts. All are strings except the IsDirty flag, so other code reads
/// them without any runtime lookup.
/// </summary>
internal class ThisAssembly {
    public class Git {
        public const bool IsDirty = false;
        /// <summary>
        /// Text form of IsDirty, for places that need a string.
        /// </summary>
        public const string IsDirtyString = "false";
        public const string Branch = "release-4.1.0-sr5";
        public const string Commit = "f94d5ed6";
        public const string Sha = "f94d5ed68f713b08d9724af4fca6d49c657d0fc6";
        public const string Commits = "322";
        public const string Tag = "release-4.1.0-sr5";
        public const string BaseTag = "release-4.1.0-sr5";

        public class BaseVersion {
            public const string Major = "4";
            public const string Minor = "1";
            public const string Patch = "0";
        }

        public class SemVer {
            public const string Major = "4";
            public const string Minor = "1";
            /// <summary>
            /// Patch equals Commits here, while BaseVersion keeps the tag's patch of 0.
            /// </summary>
            public const string Patch = "322";
            public const string Label = "";
            public const string DashLabel = "";
            public const string Source = "File";
        }
    }
}
