using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Simplicity.UI.XF.PageAnimations
{
    /// <summary>
    /// Slides the page in from one edge when it is pushed and back out to that edge when it is
    /// popped, through Xamarin.Forms' own animations.
    /// </summary>
    public class SlidePageAnimation : IPageAnimation
    {
        #region Constants

        private const uint DURATION = 300;

        #endregion Constants

        #region Public Properties

        /// <summary>
        /// The edge the page slides from.
        /// </summary>
        public AnimationSubtype Subtype { get; set; }

        #endregion Public Properties

        #region Public Methods

        public async Task AnimateAsync(Page page, bool isPopping)
        {
            bool vertical = Subtype == AnimationSubtype.SlideFromBottom;
            // An off-screen page lies one page length away on the chosen axis.
            double distance = Math.Max(0, vertical ? page.Height : page.Width);
            double offX = vertical ? 0 : distance;
            double offY = vertical ? distance : 0;

            if (isPopping)
            {
                await page.TranslateTo(offX, offY, DURATION, Easing.SinIn);
            }
            else
            {
                page.TranslationX = offX;
                page.TranslationY = offY;
                await page.TranslateTo(0, 0, DURATION, Easing.SinOut);
            }
        }

        #endregion Public Methods
    }
}
