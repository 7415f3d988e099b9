/*
 * Names eleven easing curves: bounce, cubic, sine and spring variants, plus linear.
 */
namespace PriroTix.UI.Triggers
{
    public enum EasingType
    {
        BounceIn,
        BounceOut,
        CubicIn,
        CubicInOut,
        CubicOut,
        Linear,
        SinIn,
        SinInOut,
        SinOut,
        SpringIn,
        SpringOut
    }
}
