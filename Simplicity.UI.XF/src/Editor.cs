namespace Simplicity.UI.XF
{
    /// <summary>
    /// The library's <see cref="Xamarin.Forms.Editor"/>, for its platform renderer to draw.
    /// </summary>
    public class Editor : Xamarin.Forms.Editor
    {
    }
}
