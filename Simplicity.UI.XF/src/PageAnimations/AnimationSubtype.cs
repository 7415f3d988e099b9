namespace Simplicity.UI.XF.PageAnimations
{
    /// <summary>
    /// The direction a <see cref="SlidePageAnimation"/> moves the page in.
    /// </summary>
    public enum AnimationSubtype
    {
        /// <summary>
        /// Slides in from the right and back out to the right, as a plain push does.
        /// </summary>
        Default,

        /// <summary>
        /// Slides up from the bottom and back down when the page is popped.
        /// </summary>
        SlideFromBottom
    }
}
