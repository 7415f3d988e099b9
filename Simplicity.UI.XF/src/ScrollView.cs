namespace Simplicity.UI.XF
{
    /// <summary>
    /// The library's <see cref="Xamarin.Forms.ScrollView"/>, for its platform renderer to draw.
    /// </summary>
    public class ScrollView : Xamarin.Forms.ScrollView
    {
    }
}
