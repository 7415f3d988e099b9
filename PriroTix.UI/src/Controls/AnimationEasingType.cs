/*
 * Lists four easing choices: linear, ease-in, ease-out, and both at once.
 */
namespace PriroTix.UI.Controls
{
    public enum AnimationEasingType
    {
        Linear,
        EaseIn,
        EaseOut,
        EaseInOut
    }
}
