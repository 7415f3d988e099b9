/*
 * Sets how a bitmap stretches into its space; the two obsolete names share values with Uniform and
 * UniformToFill.
 */
namespace PriroTix.UI.Extensions
{
    public enum BitmapStretch
    {
        None,
        Fill,
        Uniform,
        UniformToFill,
        [System.Obsolete("Replaced with Uniform")] AspectFit = 2,
        [System.Obsolete("Replaced with UniformToFill")] AspectFill = 3
    }
}
