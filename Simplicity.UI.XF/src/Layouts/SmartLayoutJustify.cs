namespace Simplicity.UI.XF.Layouts
{
    /// <summary>
    /// Where a <see cref="SmartLayout"/> puts space its children leave free.
    /// </summary>
    public enum SmartLayoutJustify
    {
        Start,
        Center,
        End,
        SpaceBetween,
        SpaceAround,
        SpaceEvenly
    }
}
