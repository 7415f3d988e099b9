using System;
using Simplicity.UI.XF.Services;
using Xamarin.Forms;

namespace Simplicity.UI.XF
{
    /// <summary>
    /// A <see cref="StackLayout"/> that follows the on-screen keyboard, as the platform's
    /// <see cref="ISoftwareKeyboardService"/> reports it while the view is on a page: it raises
    /// ShowingKeyboard and HidingKeyboard, and with AdjustviewByKeyboardHeight keeps its bottom
    /// margin at the keyboard's height, so its content stays above the keyboard.
    /// </summary>
    public class KeyboardView : StackLayout
    {
        public static readonly BindableProperty AdjustviewByKeyboardHeightProperty = BindableProperty.Create(
            propertyName: nameof(AdjustviewByKeyboardHeight),
            returnType: typeof(bool),
            declaringType: typeof(KeyboardView),
            defaultValue: true);

        private ISoftwareKeyboardService m_KeyboardService;
        private double m_KeyboardHeight;

        /// <summary>
        /// Raised when the keyboard comes up.
        /// </summary>
        public event EventHandler<SoftwareKeyboardEventArgs> ShowingKeyboard;

        /// <summary>
        /// Raised when the keyboard goes away.
        /// </summary>
        public event EventHandler<SoftwareKeyboardEventArgs> HidingKeyboard;

        public bool AdjustviewByKeyboardHeight
        {
            get { return (bool)GetValue(AdjustviewByKeyboardHeightProperty); }
            set { SetValue(AdjustviewByKeyboardHeightProperty, value); }
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();

            if (m_KeyboardService != null)
            {
                m_KeyboardService.KeyboardShowing -= OnKeyboardShowing;
                m_KeyboardService.KeyboardHiding -= OnKeyboardHiding;
                m_KeyboardService = null;
            }

            if (Parent != null)
            {
                m_KeyboardService = DependencyService.Get<ISoftwareKeyboardService>();
                if (m_KeyboardService != null)
                {
                    m_KeyboardService.KeyboardShowing += OnKeyboardShowing;
                    m_KeyboardService.KeyboardHiding += OnKeyboardHiding;
                }
            }
        }

        private void OnKeyboardShowing(object sender, SoftwareKeyboardEventArgs e)
        {
            SetKeyboardHeight(e.KeyboardHeight);
            ShowingKeyboard?.Invoke(this, e);
        }

        private void OnKeyboardHiding(object sender, SoftwareKeyboardEventArgs e)
        {
            SetKeyboardHeight(0);
            HidingKeyboard?.Invoke(this, e);
        }

        /// <summary>
        /// Moves the bottom margin by the change of the keyboard's height.
        /// </summary>
        private void SetKeyboardHeight(double height)
        {
            if (AdjustviewByKeyboardHeight)
            {
                var margin = Margin;
                Margin = new Thickness(margin.Left, margin.Top, margin.Right, margin.Bottom - m_KeyboardHeight + height);
            }

            m_KeyboardHeight = AdjustviewByKeyboardHeight ? height : 0;
        }
    }
}
