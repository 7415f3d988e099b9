using System;

namespace Simplicity.UI.XF.Services
{
    /// <summary>
    /// The platform's on-screen keyboard, resolved through the DependencyService.
    /// </summary>
    public interface ISoftwareKeyboardService
    {
        /// <summary>
        /// Raised when the keyboard comes up, with its height.
        /// </summary>
        event EventHandler<SoftwareKeyboardEventArgs> KeyboardShowing;

        /// <summary>
        /// Raised when the keyboard goes away.
        /// </summary>
        event EventHandler<SoftwareKeyboardEventArgs> KeyboardHiding;

        /// <summary>
        /// Dismisses the keyboard.
        /// </summary>
        void HideKeyboard();
    }
}
