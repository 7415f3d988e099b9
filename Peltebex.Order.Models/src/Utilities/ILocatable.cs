namespace Peltebex.Order.Models.Utilities
{
    /// <summary>
    /// Something with a position GeoLocator can measure; a null GeoCoordinate means no position.
    /// </summary>
    public interface ILocatable
    {
        GeoCoordinate GeoCoordinate { get; }
    }
}
