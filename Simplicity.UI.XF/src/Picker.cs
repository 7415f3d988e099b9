namespace Simplicity.UI.XF
{
    /// <summary>
    /// The library's <see cref="Xamarin.Forms.Picker"/>, for its platform renderer to draw.
    /// </summary>
    public class Picker : Xamarin.Forms.Picker
    {
    }
}
