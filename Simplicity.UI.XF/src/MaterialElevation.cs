namespace Simplicity.UI.XF
{
    /// <summary>
    /// Material design elevation of a <see cref="MaterialFrame"/>, in device-independent units.
    /// Level4, _D4 and rsq_16 are other names the pages use for the same heights.
    /// </summary>
    public enum MaterialElevation
    {
        Elevation4 = 4,
        Elevation8 = 8,
        Elevation16 = 16,
        Level4 = Elevation4,
        _D4 = Elevation4,
        rsq_16 = Elevation16
    }
}
