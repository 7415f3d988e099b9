namespace Simplicity.UI.XF.Effects
{
    /// <summary>
    /// Length of a tap: a short tap reads as a Morse dot, a long tap as a dash.
    /// </summary>
    public enum TapActionType
    {
        ShortTap,
        LongTap
    }
}
