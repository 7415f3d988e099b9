using System.Threading;
using System.Threading.Tasks;
using Simplicity.UI.XF.Animations;
using Xamarin.Forms;

namespace Simplicity.UI.XF.Popup
{
    /// <summary>
    /// A page shown over the current page with a dimmed background, as a dialog:
    /// <see cref="ShowDialogAsync()"/> shows it and completes with the page's
    /// <see cref="PopupDialogResult"/> once the page calls <see cref="CompleteDialogAsync()"/>.
    /// Removing the popup alone does not complete the dialog, so a page may pop itself and set
    /// what its caller reads before it completes.
    /// </summary>
    public class PopupPage : ContentPage
    {
        #region Bindable Properties

        public static readonly BindableProperty HasSystemPaddingProperty = BindableProperty.Create(
            propertyName: nameof(HasSystemPadding),
            returnType: typeof(bool),
            declaringType: typeof(PopupPage),
            defaultValue: true,
            propertyChanged: OnLayoutPropertyChanged);

        public static readonly BindableProperty SystemPaddingProperty = BindableProperty.Create(
            propertyName: nameof(SystemPadding),
            returnType: typeof(Thickness),
            declaringType: typeof(PopupPage),
            defaultValue: default(Thickness),
            propertyChanged: OnLayoutPropertyChanged);

        public static readonly BindableProperty HasKeyboardOffsetProperty = BindableProperty.Create(
            propertyName: nameof(HasKeyboardOffset),
            returnType: typeof(bool),
            declaringType: typeof(PopupPage),
            defaultValue: true,
            propertyChanged: OnLayoutPropertyChanged);

        public static readonly BindableProperty KeyboardOffsetProperty = BindableProperty.Create(
            propertyName: nameof(KeyboardOffset),
            returnType: typeof(double),
            declaringType: typeof(PopupPage),
            defaultValue: 0d,
            propertyChanged: OnLayoutPropertyChanged);

        public static readonly BindableProperty CloseWhenBackgroundIsClickedProperty = BindableProperty.Create(
            propertyName: nameof(CloseWhenBackgroundIsClicked),
            returnType: typeof(bool),
            declaringType: typeof(PopupPage),
            defaultValue: false);

        #endregion Bindable Properties

        #region Local Variables

        private TaskCompletionSource<PopupDialogResult> m_DialogCompletion;
        private bool m_IsDialogCompleted;

        #endregion Local Variables

        #region Constructors

        public PopupPage()
        {
            BackgroundColor = Color.FromHex("#80000000");
        }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// How the content comes into view and leaves it; none shows and removes it at once.
        /// </summary>
        public IPopupAnimation Animation { get; set; }

        /// <summary>
        /// Keeps the content clear of the system bars, by <see cref="SystemPadding"/>.
        /// </summary>
        public bool HasSystemPadding
        {
            get { return (bool)GetValue(HasSystemPaddingProperty); }
            set { SetValue(HasSystemPaddingProperty, value); }
        }

        /// <summary>
        /// The space the system bars take, set by the platform.
        /// </summary>
        public Thickness SystemPadding
        {
            get { return (Thickness)GetValue(SystemPaddingProperty); }
            set { SetValue(SystemPaddingProperty, value); }
        }

        /// <summary>
        /// Keeps the content above the on-screen keyboard, by <see cref="KeyboardOffset"/>.
        /// </summary>
        public bool HasKeyboardOffset
        {
            get { return (bool)GetValue(HasKeyboardOffsetProperty); }
            set { SetValue(HasKeyboardOffsetProperty, value); }
        }

        /// <summary>
        /// The height of the on-screen keyboard, set by the platform while it is shown.
        /// </summary>
        public double KeyboardOffset
        {
            get { return (double)GetValue(KeyboardOffsetProperty); }
            set { SetValue(KeyboardOffsetProperty, value); }
        }

        /// <summary>
        /// A tap on the dimmed background outside the content closes the popup.
        /// </summary>
        public bool CloseWhenBackgroundIsClicked
        {
            get { return (bool)GetValue(CloseWhenBackgroundIsClickedProperty); }
            set { SetValue(CloseWhenBackgroundIsClickedProperty, value); }
        }

        /// <summary>
        /// The answer the dialog completes with when <see cref="CompleteDialogAsync()"/> names none,
        /// or when it is cancelled or closed from the background.
        /// </summary>
        public PopupDialogResult DialogResult { get; set; }

        /// <summary>
        /// When false, completing the dialog leaves the popup on screen.
        /// </summary>
        public bool AutoCloseDialog { get; set; } = true;

        #endregion Public Properties

        #region Internal Properties

        /// <summary>
        /// The popup's removal while it is under way.
        /// </summary>
        internal Task RemovingTask { get; set; }

        #endregion Internal Properties

        #region Public Methods

        public Task<PopupDialogResult> ShowDialogAsync()
        {
            return ShowDialogAsync(CancellationToken.None);
        }

        /// <summary>
        /// Shows the popup and completes with its answer. A cancelled token closes the popup and
        /// completes with the current <see cref="DialogResult"/>.
        /// </summary>
        public async Task<PopupDialogResult> ShowDialogAsync(CancellationToken cancellationToken)
        {
            // The caller goes on in a later turn of the UI thread, after the page's own code that
            // follows CompleteDialogAsync (the pages set their Result there).
            var completion = new TaskCompletionSource<PopupDialogResult>(TaskCreationOptions.RunContinuationsAsynchronously);
            m_DialogCompletion = completion;
            m_IsDialogCompleted = false;

            using (cancellationToken.Register(() => Device.BeginInvokeOnMainThread(async () => await FinishDialogAsync(DialogResult, true))))
            {
                await PopupNavigation.Instance.PushAsync(this);
                return await completion.Task;
            }
        }

        /// <summary>
        /// Called by the platform for a tap on the background outside the content. The popup is
        /// removed, and a dialog its page has not completed while leaving completes with
        /// <see cref="DialogResult"/>.
        /// </summary>
        public async void SendBackgroundClick()
        {
            if (CloseWhenBackgroundIsClicked)
            {
                await PopupNavigation.Instance.RemovePageAsync(this);
                await FinishDialogAsync(DialogResult, false);
            }
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// Completes the dialog with the current <see cref="DialogResult"/>.
        /// </summary>
        protected Task CompleteDialogAsync()
        {
            return CompleteDialogAsync(DialogResult);
        }

        /// <summary>
        /// Completes the dialog with the result and, unless <see cref="AutoCloseDialog"/> is off,
        /// closes the popup first. Only the first answer counts.
        /// </summary>
        protected Task CompleteDialogAsync(PopupDialogResult result)
        {
            return FinishDialogAsync(result, AutoCloseDialog);
        }

        /// <summary>
        /// Runs once the popup is on screen and its appearing animation has ended.
        /// </summary>
        protected virtual Task OnAppearingAnimationEndAsync()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Runs when the popup starts to leave, before its disappearing animation.
        /// </summary>
        protected virtual Task OnDisappearingAnimationBeginAsync()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// A popup lies over the app's pages rather than among them, so the page beneath decides
        /// what a back press does while it is open.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Application.Current.MainPage?.SendBackButtonPressed();
            return true;
        }

        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            if (HasSystemPadding)
            {
                Thickness padding = SystemPadding;
                x += padding.Left;
                y += padding.Top;
                width -= padding.HorizontalThickness;
                height -= padding.VerticalThickness;
            }
            if (HasKeyboardOffset)
            {
                height -= KeyboardOffset;
            }
            base.LayoutChildren(x, y, width, height);
        }

        #endregion Protected Methods

        #region Internal Methods

        internal Task SendAppearingAnimationEndAsync()
        {
            return OnAppearingAnimationEndAsync();
        }

        internal Task SendDisappearingAnimationBeginAsync()
        {
            return OnDisappearingAnimationBeginAsync();
        }

        #endregion Internal Methods

        #region Private Methods

        private async Task FinishDialogAsync(PopupDialogResult result, bool close)
        {
            if (m_IsDialogCompleted)
            {
                return;
            }
            // Marked first, so an answer given while the popup closes (from OnDisappearing) is
            // ignored.
            m_IsDialogCompleted = true;
            DialogResult = result;

            if (close)
            {
                await PopupNavigation.Instance.RemovePageAsync(this);
            }
            m_DialogCompletion?.TrySetResult(result);
        }

        private static void OnLayoutPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((PopupPage)bindable).ForceLayout();
        }

        #endregion Private Methods
    }
}
