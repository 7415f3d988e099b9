using System.Threading.Tasks;
using Xamarin.Forms;

namespace Simplicity.UI.XF.PageAnimations
{
    /// <summary>
    /// A transition an <see cref="AnimationNavigationPage"/> runs on an
    /// <see cref="AnimatedContentPage"/> when it is pushed or popped.
    /// </summary>
    public interface IPageAnimation
    {
        /// <summary>
        /// Runs the transition on the page; the task ends when the page is in place (push) or
        /// out of view (pop).
        /// </summary>
        Task AnimateAsync(Page page, bool isPopping);
    }
}
