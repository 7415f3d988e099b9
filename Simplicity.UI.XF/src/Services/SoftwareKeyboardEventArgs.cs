using System;

namespace Simplicity.UI.XF.Services
{
    /// <summary>
    /// The on-screen keyboard is showing or hiding.
    /// </summary>
    public class SoftwareKeyboardEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SoftwareKeyboardEventArgs"/> class.
        /// </summary>
        /// <param name="keyboardHeight">Height of the keyboard in device-independent units; 0 when it hides.</param>
        public SoftwareKeyboardEventArgs(double keyboardHeight)
        {
            KeyboardHeight = keyboardHeight;
        }

        public double KeyboardHeight { get; }
    }
}
