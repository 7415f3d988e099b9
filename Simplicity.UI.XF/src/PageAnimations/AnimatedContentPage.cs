using System;
using Xamarin.Forms;

namespace Simplicity.UI.XF.PageAnimations
{
    /// <summary>
    /// A content page that an <see cref="AnimationNavigationPage"/> moves with its own
    /// <see cref="PageAnimation"/>, telling listeners when the transition has ended.
    /// </summary>
    public class AnimatedContentPage : ContentPage
    {
        #region Events

        /// <summary>
        /// Raised when the page's push or pop transition has ended, also when it ran without
        /// animation.
        /// </summary>
        public event EventHandler AnimationFinished;

        #endregion Events

        #region Public Properties

        /// <summary>
        /// The transition run when the page is pushed or popped.
        /// </summary>
        public IPageAnimation PageAnimation { get; set; } = new EmptyPageAnimation();

        #endregion Public Properties

        #region Internal Methods

        internal void SendAnimationFinished()
        {
            AnimationFinished?.Invoke(this, EventArgs.Empty);
        }

        #endregion Internal Methods
    }
}
