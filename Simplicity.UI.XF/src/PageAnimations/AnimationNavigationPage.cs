using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Simplicity.UI.XF.PageAnimations
{
    /// <summary>
    /// A navigation page that runs the <see cref="AnimatedContentPage.PageAnimation"/> of the page
    /// being pushed or popped and then raises that page's
    /// <see cref="AnimatedContentPage.AnimationFinished"/>.
    /// </summary>
    public class AnimationNavigationPage : NavigationPage
    {
        #region Constructors

        public AnimationNavigationPage(Page root) : base(root)
        {
            INavigationPageController controller = this;
            controller.PushRequested += OnPushRequested;
            controller.PopRequested += OnPopRequested;
        }

        #endregion Constructors

        #region Private Methods

        private void OnPushRequested(object sender, NavigationRequestedEventArgs e)
        {
            e.Task = AnimatePageAsync(e.Page, false, e.Animated);
        }

        private void OnPopRequested(object sender, NavigationRequestedEventArgs e)
        {
            e.Task = AnimatePageAsync(e.Page, true, e.Animated);
        }

        /// <summary>
        /// The navigation waits for this task: a pushed page is on top only once its transition
        /// has run, and a popped page leaves the stack after its own. AnimationFinished is raised
        /// also for a navigation without animation, as listeners dispose pages on it.
        /// </summary>
        private static async Task<bool> AnimatePageAsync(Page page, bool isPopping, bool animated)
        {
            if (page is AnimatedContentPage animatedPage)
            {
                if (animated && animatedPage.PageAnimation != null)
                {
                    await animatedPage.PageAnimation.AnimateAsync(animatedPage, isPopping);
                }
                animatedPage.SendAnimationFinished();
            }
            return true;
        }

        #endregion Private Methods
    }
}
