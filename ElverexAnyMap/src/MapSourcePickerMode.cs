/*
 * What a map source picker is opened for: nothing, import, import from library, export, or share.
 */
namespace Elverex.AnyMap
{
    public enum MapSourcePickerMode
    {
        None,
        ForImport,
        ForImportFromLibrary,
        ForExport,
        ForShare
    }
}
