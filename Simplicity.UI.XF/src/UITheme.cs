namespace Simplicity.UI.XF
{
    /// <summary>
    /// Colour theme of the system bars' content: Light draws light icons and text (for dark
    /// backgrounds), Dark draws dark ones, Default leaves the platform's choice.
    /// </summary>
    public enum UITheme
    {
        Default,
        Light,
        Dark
    }
}
