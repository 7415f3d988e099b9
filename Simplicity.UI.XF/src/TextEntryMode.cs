namespace Simplicity.UI.XF
{
    /// <summary>
    /// How a material text field is drawn: on a filled background, or inside an outline.
    /// </summary>
    public enum TextEntryMode
    {
        Filled,
        Outlined
    }
}
