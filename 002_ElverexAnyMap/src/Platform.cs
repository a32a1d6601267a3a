namespace Elverex.AnyMap
{
    /// <summary>
    /// Platforms the app can run on.
    /// </summary>
    public enum Platform
    {
        Android,
        Desktop,
        iOS,
        Windows,
        WinPhone,
        UWP
    }
}
