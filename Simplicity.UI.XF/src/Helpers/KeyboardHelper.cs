using Simplicity.UI.XF.Services;
using Xamarin.Forms;

namespace Simplicity.UI.XF.Helpers
{
    /// <summary>
    /// On-screen keyboard helpers.
    /// </summary>
    public static class KeyboardHelper
    {
        /// <summary>
        /// Dismisses the on-screen keyboard, through the platform's
        /// <see cref="ISoftwareKeyboardService"/>; does nothing where none is registered.
        /// </summary>
        public static void HideKeyboard()
        {
            DependencyService.Get<ISoftwareKeyboardService>()?.HideKeyboard();
        }
    }
}
