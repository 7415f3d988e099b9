using System.Collections.Generic;
using System.Threading.Tasks;

namespace Simplicity.UI.XF.Popup
{
    /// <summary>
    /// Shows and removes popup pages.
    /// </summary>
    public interface IPopupNavigation
    {
        /// <summary>
        /// The popups on screen, the top one last.
        /// </summary>
        IReadOnlyList<PopupPage> PopupStack { get; }

        Task PushAsync(PopupPage page, bool animate = true);

        /// <summary>
        /// Removes the top popup.
        /// </summary>
        Task PopAsync(bool animate = true);

        Task RemovePageAsync(PopupPage page, bool animate = true);
    }
}
