namespace Simplicity.UI.XF
{
    /// <summary>
    /// A <see cref="ScrollView"/> scrolled to ScrollX, ScrollY.
    /// </summary>
    public class ScrolledEventArgs : Xamarin.Forms.ScrolledEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ScrolledEventArgs"/> class.
        /// </summary>
        public ScrolledEventArgs(double x, double y) : base(x, y)
        {
        }
    }
}
