namespace Simplicity.UI.XF.PageAnimations
{
    /// <summary>
    /// The kinds of page transition a caller can ask for.
    /// </summary>
    public enum AnimationType
    {
        None,
        Push,
        MoveIn,
        Reveal,
        Fade,
        SlideReveal
    }
}
