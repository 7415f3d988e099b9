using System;
using Simplicity.UI.XF.Effects;

namespace Simplicity.UI.XF.Gestures
{
    /// <summary>
    /// Decodes taps as Morse code: short taps are dots, long taps dashes, a pause ends a letter.
    /// The taps of one message must come within the maximum duration, and the message is complete
    /// at the maximum length.
    /// </summary>
    public class MorseCodeGestureRecognizer
    {
        readonly MorseCodeGestureSequence m_Sequence = new MorseCodeGestureSequence();

        /// <summary>
        /// Raised each time a letter is added to the message.
        /// </summary>
        public event MorseCodeMessageChangedEventHandler MessageChanged;

        /// <summary>
        /// Initializes a new instance of the <see cref="MorseCodeGestureRecognizer"/> class.
        /// </summary>
        /// <param name="maximumDuration">Time from the first tap after which the taps start over.</param>
        /// <param name="maximumMessageLength">Number of characters that completes a message.</param>
        public MorseCodeGestureRecognizer(TimeSpan maximumDuration, int maximumMessageLength)
        {
            m_Sequence.MaximumDuration = maximumDuration;
            m_Sequence.MaximumMessageLength = maximumMessageLength;
            m_Sequence.MessageChanged += (sender, e) => MessageChanged?.Invoke(this, e);
        }

        /// <summary>
        /// A tap happened.
        /// </summary>
        public void Tapped(TapActionEventArgs tapArgs)
        {
            // A complete message starts over with the next tap.
            if (m_Sequence.IsComplete())
            {
                m_Sequence.Reset();
            }

            m_Sequence.Tapped(tapArgs);
        }
    }
}
