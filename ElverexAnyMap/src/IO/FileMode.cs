namespace Elverex.AnyMap.IO
{
    /// <summary>
    /// Values match System.IO.FileMode, where 3 is Open.
    /// </summary>
    public enum FileMode
    {
        // Use Open only
        Open = 3
    }
}
