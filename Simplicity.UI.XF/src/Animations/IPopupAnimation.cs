using System.Threading.Tasks;
using Simplicity.UI.XF.Popup;
using Xamarin.Forms;

namespace Simplicity.UI.XF.Animations
{
    /// <summary>
    /// How a <see cref="PopupPage"/> and its content come into view and leave it.
    /// </summary>
    public interface IPopupAnimation
    {
        /// <summary>
        /// Puts the content in its starting state before the page is shown.
        /// </summary>
        void Preparing(View content, PopupPage page);

        Task Appearing(View content, PopupPage page);

        Task Disappearing(View content, PopupPage page);
    }
}
