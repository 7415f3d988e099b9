namespace Simplicity.UI.XF
{
    /// <summary>
    /// The library's <see cref="Xamarin.Forms.DatePicker"/>, for its platform renderer to draw.
    /// </summary>
    public class DatePicker : Xamarin.Forms.DatePicker
    {
    }
}
