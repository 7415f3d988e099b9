namespace Peltebex.Order.Models
{
    /// <summary>
    /// An option of a build, whatever group it belongs to.
    /// </summary>
    public interface IMenuBuildOption
    {
    }

    /// <summary>
    /// A build's option group seen through its options, whatever their concrete type.
    /// </summary>
    public interface IMenuBuildOptionGroup
    {
        IMenuBuildOption[] Options { get; set; }
    }
}
