namespace Elverex.AnyMap.Common
{
    /// <summary>
    /// A map projection, by name in IAppDataService.Projections.
    /// </summary>
    public class MapProjection
    {
    }
}
