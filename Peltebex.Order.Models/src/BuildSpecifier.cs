namespace Peltebex.Order.Models
{
    /// <summary>
    /// Which of a product's builds MenuProduct.Build picks.
    /// </summary>
    public enum BuildSpecifier
    {
        Smallest = 0,
        Largest = 1,
        LowestPrice = 2
    }
}
