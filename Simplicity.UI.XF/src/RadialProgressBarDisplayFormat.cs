namespace Simplicity.UI.XF
{
    /// <summary>
    /// How the value label of a <see cref="RadialProgressBar"/> shows its value.
    /// </summary>
    public enum RadialProgressBarDisplayFormat
    {
        /// <summary>
        /// The value itself, formatted with ValueLabelFormatString.
        /// </summary>
        ActualValue
    }
}
