namespace Simplicity.UI.XF.Layouts
{
    /// <summary>
    /// How a <see cref="SmartLayoutBasis"/> value sizes a child along the layout's direction.
    /// </summary>
    public enum SmartLayoutUnitType
    {
        /// <summary>The child's own size.</summary>
        Auto,
        /// <summary>Exactly Value units.</summary>
        Absolute,
        /// <summary>Its own size, then a share of the space left by weight Value.</summary>
        Proportional,
        /// <summary>Value percent of the layout's size.</summary>
        PercentAvailable,
        /// <summary>Value percent of the layout's size (same as PercentAvailable).</summary>
        Percentage = PercentAvailable,
        /// <summary>Value percent of the screen's size.</summary>
        PercentDisplay,
        /// <summary>Its own size, then Value percent of the space left.</summary>
        PercentRemaining,
        /// <summary>A width to height ratio of Value to 1.</summary>
        Ratio
    }
}
