using System.Threading.Tasks;
using Xamarin.Forms;

namespace Simplicity.UI.XF.PageAnimations
{
    /// <summary>
    /// No transition of its own: the page is shown or removed at once.
    /// </summary>
    public class EmptyPageAnimation : IPageAnimation
    {
        public Task AnimateAsync(Page page, bool isPopping)
        {
            return Task.CompletedTask;
        }
    }
}
