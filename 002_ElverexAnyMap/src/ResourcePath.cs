namespace Elverex.AnyMap
{
    /// <summary>
    /// Kinds of bundled resource folders.
    /// </summary>
    public enum ResourcePath
    {
        Images,
        Misc,
        Pages,
        Scripts,
        Styles
    }
}
