/*
 * Lists how a card image is laid out; None is first, so it is the default value.
 */
namespace PriroTix.UI.Controls
{
    public enum ImageLayoutForCard
    {
        None,
        HorizontalCrop,
        VerticalCrop,
        CenterFull
    }
}
