using System;

namespace Simplicity.UI.XF.Gestures
{
    /// <summary>
    /// Handles a change of the message decoded from Morse code taps.
    /// </summary>
    public delegate void MorseCodeMessageChangedEventHandler(object sender, MorseCodeMessageChangedEventArgs e);

    /// <summary>
    /// The message decoded so far and its Morse code.
    /// </summary>
    public class MorseCodeMessageChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MorseCodeMessageChangedEventArgs"/> class.
        /// </summary>
        /// <param name="message">The decoded text.</param>
        /// <param name="morseCode">The text in Morse code.</param>
        public MorseCodeMessageChangedEventArgs(string message, string morseCode)
        {
            Message = message;
            MorseCode = morseCode;
        }

        public string Message { get; }

        public string MorseCode { get; }
    }
}
