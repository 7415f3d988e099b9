namespace PriroTix.UI.Helpers
{
    using Xamarin.Forms;

    /// <summary>
    /// Class containing UI Peltebex Style.
    /// </summary>
    public class PeltebexStyle
    {
        /// <summary>
        /// Gets the full width button style.
        /// </summary>
        /// <value>
        /// The full width button style.
        /// </value>
        public static Style FullWidthButtonStyle => (Style)PriroTix.UI.Helpers.ResourceHelper.GetResource("FullWidthButtonStyle");

        /// <summary>
        /// Gets the peltebex profile entry style.
        /// </summary>
        /// <value>
        /// The peltebex profile entry style.
        /// </value>
        public static Style myProfileEntry => (Style)PriroTix.UI.Helpers.ResourceHelper.GetResource("myProfileEntry");

        /// <summary>
        /// Gets the my profile picker style.
        /// </summary>
        /// <value>
        /// The my profile picker style.
        /// </value>
        public static Style myProfilePicker => (Style)PriroTix.UI.Helpers.ResourceHelper.GetResource("myProfilePicker");
    }
}
