using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Simplicity.UI.XF.Popup
{
    /// <summary>
    /// The app's popup navigation. Popups lie over the app's pages on a stack of their own, which
    /// the platform shows above the current page; the pages beneath stay shown.
    /// </summary>
    public static class PopupNavigation
    {
        public static IPopupNavigation Instance { get; } = new PopupNavigationImpl();

        private class PopupNavigationImpl : IPopupNavigation
        {
            private readonly List<PopupPage> m_PopupStack = new List<PopupPage>();

            /// <summary>
            /// A popup stays on the stack, and on screen, until its disappearing animation ends.
            /// </summary>
            public IReadOnlyList<PopupPage> PopupStack => m_PopupStack.AsReadOnly();

            public Task PushAsync(PopupPage page, bool animate = true)
            {
                return Device.InvokeOnMainThreadAsync(async () =>
                {
                    // As a child of the application the popup finds the app's resources and
                    // navigation.
                    page.Parent = Application.Current;
                    if (animate)
                    {
                        page.Animation?.Preparing(page.Content, page);
                    }
                    m_PopupStack.Add(page);
                    if (animate && page.Animation != null)
                    {
                        await page.Animation.Appearing(page.Content, page);
                    }
                    await page.SendAppearingAnimationEndAsync();
                });
            }

            public Task PopAsync(bool animate = true)
            {
                PopupPage page = m_PopupStack.LastOrDefault();
                return page == null ? Task.CompletedTask : RemovePageAsync(page, animate);
            }

            /// <summary>
            /// A popup already on its way out is not removed twice: the removal under way is
            /// returned.
            /// </summary>
            public Task RemovePageAsync(PopupPage page, bool animate = true)
            {
                if (page.RemovingTask != null)
                {
                    return page.RemovingTask;
                }
                if (!m_PopupStack.Contains(page))
                {
                    return Task.CompletedTask;
                }
                Task removing = Device.InvokeOnMainThreadAsync(async () =>
                {
                    await page.SendDisappearingAnimationBeginAsync();
                    if (animate && page.Animation != null)
                    {
                        await page.Animation.Disappearing(page.Content, page);
                    }
                    m_PopupStack.Remove(page);
                    page.Parent = null;
                });
                // Kept only while it runs, so a popup shown again can be removed again.
                page.RemovingTask = removing;
                removing.ContinueWith(task => page.RemovingTask = null, TaskContinuationOptions.ExecuteSynchronously);
                return removing;
            }
        }
    }
}
