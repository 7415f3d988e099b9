/*
 * Extends the navigation bar with a centred row of small marks beneath the title, one per step.
 * TotalSteps and CurrentStep reuse the base repaint path: their change callback calls
 * UpdateAppearance, and the override here clears the row and rebuilds every mark after the base
 * has updated the title. Any change to a title or action property rebuilds the marks as well.
 */
using Xamarin.Forms;

namespace Simplicity.UI.XF
{
    /// <summary>
    /// A <see cref="NavigationBar"/> that shows, beneath its title, one mark per step of a wizard,
    /// filled up to <see cref="CurrentStep"/>.
    /// </summary>
    public class NavigationProgressBar : NavigationBar
    {
        #region Bindable Properties

        public static readonly BindableProperty TotalStepsProperty = BindableProperty.Create(
            nameof(TotalSteps), typeof(int), typeof(NavigationProgressBar), 0, propertyChanged: OnStepsChanged);

        public static readonly BindableProperty CurrentStepProperty = BindableProperty.Create(
            nameof(CurrentStep), typeof(int), typeof(NavigationProgressBar), 0, propertyChanged: OnStepsChanged);

        #endregion Bindable Properties

        #region Local Variables

        private readonly StackLayout m_Steps;

        #endregion Local Variables

        #region Constructors

        public NavigationProgressBar()
        {
            m_Steps = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 4,
                HorizontalOptions = LayoutOptions.Center
            };
            TitleLayout.Children.Add(m_Steps);
        }

        #endregion Constructors

        #region Public Properties

        public int TotalSteps
        {
            get { return (int)GetValue(TotalStepsProperty); }
            set { SetValue(TotalStepsProperty, value); }
        }

        /// <summary>
        /// The step the wizard is on, counted from 1.
        /// </summary>
        public int CurrentStep
        {
            get { return (int)GetValue(CurrentStepProperty); }
            set { SetValue(CurrentStepProperty, value); }
        }

        #endregion Public Properties

        #region Protected Methods

        /// <summary>
        /// Steps up to the current one are drawn in the title colour, the rest faded.
        /// </summary>
        protected override void UpdateAppearance()
        {
            base.UpdateAppearance();
            // The base constructor calls this override before this class's constructor has created
            // m_Steps, so the first call must stop here.
            if (m_Steps == null)
            {
                return;
            }

            m_Steps.Children.Clear();
            // Color.Default is replaced with black so that the faded marks have a concrete colour
            // to reduce.
            Color color = TitleTextColor == Color.Default ? Color.Black : TitleTextColor;
            // Example: TotalSteps 4 and CurrentStep 2 give four marks, the first two solid and the
            // last two at 30% of the colour's alpha; CurrentStep 0 fades all of them, and
            // TotalSteps 0 or less adds none.
            for (int step = 1; step <= TotalSteps; step++)
            {
                m_Steps.Children.Add(new BoxView
                {
                    WidthRequest = 16,
                    HeightRequest = 4,
                    CornerRadius = 2,
                    Color = step <= CurrentStep ? color : color.MultiplyAlpha(0.3)
                });
            }
        }

        #endregion Protected Methods

        #region Private Methods

        private static void OnStepsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((NavigationProgressBar)bindable).UpdateAppearance();
        }

        #endregion Private Methods
    }
}
