/*
 * Places a bitmap at the start, centre or end of its space.
 */
namespace PriroTix.UI.Extensions
{
    public enum BitmapAlignment
    {
        Start,
        Center,
        End
    }
}
