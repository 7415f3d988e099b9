using System.Threading.Tasks;
using Simplicity.UI.XF.Popup;
using Xamarin.Forms;

namespace Simplicity.UI.XF.Animations
{
    /// <summary>
    /// Popup animation that scales and fades the content in from <see cref="ScaleIn"/> and out to
    /// <see cref="ScaleOut"/>, moving it from or to <see cref="PositionIn"/>/<see cref="PositionOut"/>,
    /// and optionally fades the dimmed page background with it. Easing values are written in XAML
    /// by name ("SinOut", "SinIn"), which Xamarin.Forms' own Easing type converter reads.
    /// </summary>
    public class ScaleAnimation : IPopupAnimation
    {
        #region Public Properties

        public MoveAnimationOptions PositionIn { get; set; } = MoveAnimationOptions.Center;

        public MoveAnimationOptions PositionOut { get; set; } = MoveAnimationOptions.Center;

        public double ScaleIn { get; set; } = 0.8;

        public double ScaleOut { get; set; } = 0.8;

        public uint DurationIn { get; set; } = 200;

        public uint DurationOut { get; set; } = 200;

        public Easing EasingIn { get; set; } = Easing.SinOut;

        public Easing EasingOut { get; set; } = Easing.SinIn;

        public bool HasBackgroundAnimation { get; set; } = true;

        #endregion Public Properties

        #region Public Methods

        public void Preparing(View content, PopupPage page)
        {
            if (content == null)
            {
                return;
            }
            content.Opacity = 0;
            content.Scale = ScaleIn;
            content.TranslationX = Offset(PositionIn, page);
        }

        public Task Appearing(View content, PopupPage page)
        {
            Task background = HasBackgroundAnimation ? FadeBackground(page, 0, 1, DurationIn, EasingIn) : Task.CompletedTask;
            if (content == null)
            {
                return background;
            }
            return Task.WhenAll(background,
                                content.FadeTo(1, DurationIn, EasingIn),
                                content.ScaleTo(1, DurationIn, EasingIn),
                                content.TranslateTo(0, content.TranslationY, DurationIn, EasingIn));
        }

        public Task Disappearing(View content, PopupPage page)
        {
            Task background = HasBackgroundAnimation ? FadeBackground(page, 1, 0, DurationOut, EasingOut) : Task.CompletedTask;
            if (content == null)
            {
                return background;
            }
            return Task.WhenAll(background,
                                content.FadeTo(0, DurationOut, EasingOut),
                                content.ScaleTo(ScaleOut, DurationOut, EasingOut),
                                content.TranslateTo(Offset(PositionOut, page), content.TranslationY, DurationOut, EasingOut));
        }

        #endregion Public Methods

        #region Private Methods

        private static double Offset(MoveAnimationOptions position, Page page)
        {
            return position == MoveAnimationOptions.Left ? -page.Width : 0;
        }

        /// <summary>
        /// Runs the alpha of the page's background colour from one fraction to another. The colour
        /// itself is put back at the end, so a page shown again starts from it.
        /// </summary>
        private static Task FadeBackground(PopupPage page, double from, double to, uint duration, Easing easing)
        {
            var completion = new TaskCompletionSource<bool>();
            Color color = page.BackgroundColor;
            new Animation(value => page.BackgroundColor = color.MultiplyAlpha(value), from, to, easing)
                .Commit(page, nameof(FadeBackground), 16, duration, finished: (value, cancelled) =>
                {
                    page.BackgroundColor = color;
                    completion.TrySetResult(!cancelled);
                });
            return completion.Task;
        }

        #endregion Private Methods
    }
}
