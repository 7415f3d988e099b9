namespace PriroTix.UI.Helpers
{
    using Xamarin.Forms;

    /// <summary>
    /// Struct containing UI Peltebex fonts.
    /// </summary>
    public struct PeltebexFont
    {
        /// <summary>
        /// Gets the peltebex font.
        /// </summary>
        /// <value>
        /// The peltebex font.
        /// </value>
        public static Font PeltebexFootLong =>
            (Font)PriroTix.UI.Helpers.ResourceHelper.GetResource("PeltebexFootLong");

        /// <summary>
        /// Gets the peltebex font.
        /// </summary>
        /// <value>
        /// The peltebex font.
        /// </value>
        public static Font PeltebexSixInch =>
            (Font)PriroTix.UI.Helpers.ResourceHelper.GetResource("PeltebexSixInch");
    }
}
