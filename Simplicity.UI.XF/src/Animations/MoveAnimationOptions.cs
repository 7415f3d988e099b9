namespace Simplicity.UI.XF.Animations
{
    /// <summary>
    /// Where popup content comes from or goes to.
    /// </summary>
    public enum MoveAnimationOptions
    {
        /// <summary>
        /// Stays in place.
        /// </summary>
        Center,

        /// <summary>
        /// Moves from or to the left edge.
        /// </summary>
        Left
    }
}
