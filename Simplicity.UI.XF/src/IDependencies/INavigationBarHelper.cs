namespace Simplicity.UI.XF.IDependencies
{
    /// <summary>
    /// The platform's system navigation bar, resolved through the DependencyService.
    /// </summary>
    public interface INavigationBarHelper
    {
        /// <summary>
        /// Height of the system navigation bar in device-independent units.
        /// </summary>
        double GetHeightInDP();
    }
}
