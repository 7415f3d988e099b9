namespace Simplicity.UI.XF.Layouts
{
    /// <summary>
    /// The axis a <see cref="SmartLayout"/> places its children along, and whether their order is
    /// reversed.
    /// </summary>
    public enum SmartLayoutDirection
    {
        Row,
        RowReverse,
        Column,
        ColumnReverse
    }
}
