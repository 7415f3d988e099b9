namespace Simplicity.UI.XF.IDependencies
{
    /// <summary>
    /// The platform's status bar, resolved through the DependencyService.
    /// </summary>
    public interface IStatusBarHelper
    {
        /// <summary>
        /// Height of the status bar in device-independent units.
        /// </summary>
        double GetHeightInDP();

        /// <summary>
        /// Sets the status bar's background colour; darkTint draws its icons dark.
        /// </summary>
        void SetColor(System.Drawing.Color color, bool darkTint);

        /// <summary>
        /// Sets the colour theme of the status bar's icons and text.
        /// </summary>
        void SetTextColor(UITheme theme);
    }
}
