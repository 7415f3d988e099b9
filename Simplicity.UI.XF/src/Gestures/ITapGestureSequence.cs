using Simplicity.UI.XF.Effects;

namespace Simplicity.UI.XF.Gestures
{
    /// <summary>
    /// A sequence of taps recognised as one gesture.
    /// </summary>
    public interface ITapGestureSequence
    {
        /// <summary>
        /// A short tap happened now.
        /// </summary>
        void Tapped();

        /// <summary>
        /// A tap happened.
        /// </summary>
        void Tapped(TapActionEventArgs tapArgs);

        /// <summary>
        /// Forgets the taps so far.
        /// </summary>
        void Reset();

        /// <summary>
        /// Whether the sequence is complete.
        /// </summary>
        bool IsComplete();

        /// <summary>
        /// Whether the taps so far can still make the gesture.
        /// </summary>
        bool IsValid();
    }
}
