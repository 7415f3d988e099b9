namespace Simplicity.UI.XF
{
    /// <summary>
    /// The library's <see cref="Xamarin.Forms.FlexLayout"/>, for its platform renderer to draw.
    /// </summary>
    public class FlexLayout : Xamarin.Forms.FlexLayout
    {
    }
}
