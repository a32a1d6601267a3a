namespace Elverex.AnyMap
{
    /// <summary>
    /// Text sizes the pages use through x:Static.
    /// </summary>
    public static class FontSizes
    {
        public static readonly double Standard = 16;
        public static readonly double OverStandard = 18;
        public static readonly double UnderStandard = 13;
    }
}
