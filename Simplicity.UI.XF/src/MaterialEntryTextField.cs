namespace Simplicity.UI.XF
{
    using Xamarin.Forms;

    /// <summary>
    /// Material <see cref="Entry"/> custom control.
    /// </summary>
    public class MaterialEntryTextField : Entry
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MaterialEntryTextField"/> class.
        /// </summary>
        public MaterialEntryTextField()
        {
        }
    }
}
