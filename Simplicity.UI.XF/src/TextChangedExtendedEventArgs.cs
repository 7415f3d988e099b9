using System;

namespace Simplicity.UI.XF
{
    /// <summary>
    /// The text of a <see cref="MaterialDateEntry"/> changed. Text typed past its CharacterLimit
    /// is cut off and passed on as ExcludedTextValue.
    /// </summary>
    public class TextChangedExtendedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TextChangedExtendedEventArgs"/> class.
        /// </summary>
        public TextChangedExtendedEventArgs(string oldTextValue, string newTextValue, string excludedTextValue, bool cursorIsAtEnd)
        {
            OldTextValue = oldTextValue;
            NewTextValue = newTextValue;
            ExcludedTextValue = excludedTextValue;
            CursorIsAtEnd = cursorIsAtEnd;
        }

        public string OldTextValue { get; }

        public string NewTextValue { get; }

        /// <summary>
        /// The characters cut off past the limit; null when none were.
        /// </summary>
        public string ExcludedTextValue { get; }

        /// <summary>
        /// Whether the change was made at the end of the text (typing on or deleting from the end).
        /// </summary>
        public bool CursorIsAtEnd { get; }
    }
}
