/*
 * Draws a 44-unit-high bar from three overlapping parts in one grid cell: a centred title column,
 * a left action pinned to the start and a right action pinned to the end. Every bindable property
 * shares one change callback that reruns UpdateAppearance. That method rewrites all parts from the
 * current property values and hides any action that has nothing to show. A tap on an action raises
 * the matching event; the left action falls back to popping the page stack when nobody subscribes.
 * The title column is exposed to subclasses so they can stack more content beneath the title.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms;

namespace Simplicity.UI.XF
{
    /// <summary>
    /// A title bar drawn in place of the platform's navigation bar: a centred title, a left action
    /// (image and label, normally back or close) and a right action (image). A tap on an action
    /// raises <see cref="LeftActionTapped"/> or <see cref="RightActionTapped"/>; with no handler
    /// on the left action, the bar goes back itself.
    /// </summary>
    public class NavigationBar : ContentView
    {
        #region Bindable Properties

        /// <summary>
        /// Every property below uses OnAppearanceChanged, so any single change repaints the whole
        /// bar rather than only the part it affects.
        /// </summary>
        public static readonly BindableProperty TitleTextProperty = BindableProperty.Create(
            nameof(TitleText), typeof(string), typeof(NavigationBar), null, propertyChanged: OnAppearanceChanged);

        public static readonly BindableProperty TitleTextColorProperty = BindableProperty.Create(
            nameof(TitleTextColor), typeof(Color), typeof(NavigationBar), Color.Default, propertyChanged: OnAppearanceChanged);

        public static readonly BindableProperty TitleFontFamilyProperty = BindableProperty.Create(
            nameof(TitleFontFamily), typeof(string), typeof(NavigationBar), null, propertyChanged: OnAppearanceChanged);

        /// <summary>
        /// Both font sizes default to 17 units; colours default to Color.Default, and strings and
        /// image sources default to null, which hides the left label and the actions' images.
        /// </summary>
        public static readonly BindableProperty TitleFontSizeProperty = BindableProperty.Create(
            nameof(TitleFontSize), typeof(double), typeof(NavigationBar), 17d, propertyChanged: OnAppearanceChanged);

        public static readonly BindableProperty LeftActionImageSourceProperty = BindableProperty.Create(
            nameof(LeftActionImageSource), typeof(ImageSource), typeof(NavigationBar), null, propertyChanged: OnAppearanceChanged);

        public static readonly BindableProperty LeftActionLabelTextProperty = BindableProperty.Create(
            nameof(LeftActionLabelText), typeof(string), typeof(NavigationBar), null, propertyChanged: OnAppearanceChanged);

        public static readonly BindableProperty LeftActionColorProperty = BindableProperty.Create(
            nameof(LeftActionColor), typeof(Color), typeof(NavigationBar), Color.Default, propertyChanged: OnAppearanceChanged);

        public static readonly BindableProperty LeftActionFontFamilyProperty = BindableProperty.Create(
            nameof(LeftActionFontFamily), typeof(string), typeof(NavigationBar), null, propertyChanged: OnAppearanceChanged);

        public static readonly BindableProperty LeftActionFontSizeProperty = BindableProperty.Create(
            nameof(LeftActionFontSize), typeof(double), typeof(NavigationBar), 17d, propertyChanged: OnAppearanceChanged);

        public static readonly BindableProperty RightActionImageSourceProperty = BindableProperty.Create(
            nameof(RightActionImageSource), typeof(ImageSource), typeof(NavigationBar), null, propertyChanged: OnAppearanceChanged);

        #endregion Bindable Properties

        #region Local Variables

        /// <summary>
        /// Assigned once in the constructor and afterwards only updated in place by
        /// UpdateAppearance.
        /// </summary>
        private readonly Xamarin.Forms.Label m_TitleLabel;
        private readonly StackLayout m_LeftAction;
        private readonly Image m_LeftActionImage;
        private readonly Xamarin.Forms.Label m_LeftActionLabel;
        private readonly StackLayout m_RightAction;
        private readonly Image m_RightActionImage;

        #endregion Local Variables

        #region Events

        /// <summary>
        /// HandledEventArgs are passed, but the bar never reads Handled back; only whether a
        /// handler is attached matters.
        /// </summary>
        public event EventHandler<HandledEventArgs> LeftActionTapped;

        public event EventHandler<HandledEventArgs> RightActionTapped;

        #endregion Events

        #region Constructors

        public NavigationBar()
        {
            // Tail truncation keeps a long title to a single line.
            m_TitleLabel = new Xamarin.Forms.Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            // A vertical stack so subclasses can add rows under the title; NavigationProgressBar
            // adds its step marks here.
            TitleLayout = new StackLayout
            {
                Spacing = 4,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Children = { m_TitleLabel }
            };

            m_LeftActionImage = new Image { WidthRequest = 24, HeightRequest = 24 };
            m_LeftActionLabel = new Xamarin.Forms.Label { VerticalTextAlignment = TextAlignment.Center };
            // Image and label sit side by side, with 16 units of padding on the left and right
            // that widen the tap area.
            m_LeftAction = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 4,
                Padding = new Thickness(16, 0),
                HorizontalOptions = LayoutOptions.Start,
                Children = { m_LeftActionImage, m_LeftActionLabel }
            };
            // The recognizer is attached to the whole stack, so the image, the label and the
            // padding all respond to a tap.
            var leftTap = new TapGestureRecognizer();
            leftTap.Tapped += (sender, e) => OnLeftActionTapped();
            m_LeftAction.GestureRecognizers.Add(leftTap);

            m_RightActionImage = new Image { WidthRequest = 24, HeightRequest = 24 };
            // Holds only an image and has no label, unlike the left action.
            m_RightAction = new StackLayout
            {
                Padding = new Thickness(16, 0),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                Children = { m_RightActionImage }
            };
            var rightTap = new TapGestureRecognizer();
            rightTap.Tapped += (sender, e) => OnRightActionTapped();
            m_RightAction.GestureRecognizers.Add(rightTap);

            // All three children share the grid's single cell; their horizontal options place them
            // at the centre, the start and the end.
            Content = new Grid
            {
                HeightRequest = 44,
                Children = { TitleLayout, m_LeftAction, m_RightAction }
            };
            // Applies the default property values once, since no property has changed yet to
            // trigger the callback; in a subclass this runs the override before the subclass
            // constructor body.
            UpdateAppearance();
        }

        #endregion Constructors

        #region Public Properties

        public string TitleText
        {
            get { return (string)GetValue(TitleTextProperty); }
            set { SetValue(TitleTextProperty, value); }
        }

        public Color TitleTextColor
        {
            get { return (Color)GetValue(TitleTextColorProperty); }
            set { SetValue(TitleTextColorProperty, value); }
        }

        public string TitleFontFamily
        {
            get { return (string)GetValue(TitleFontFamilyProperty); }
            set { SetValue(TitleFontFamilyProperty, value); }
        }

        public double TitleFontSize
        {
            get { return (double)GetValue(TitleFontSizeProperty); }
            set { SetValue(TitleFontSizeProperty, value); }
        }

        public ImageSource LeftActionImageSource
        {
            get { return (ImageSource)GetValue(LeftActionImageSourceProperty); }
            set { SetValue(LeftActionImageSourceProperty, value); }
        }

        public string LeftActionLabelText
        {
            get { return (string)GetValue(LeftActionLabelTextProperty); }
            set { SetValue(LeftActionLabelTextProperty, value); }
        }

        public Color LeftActionColor
        {
            get { return (Color)GetValue(LeftActionColorProperty); }
            set { SetValue(LeftActionColorProperty, value); }
        }

        public string LeftActionFontFamily
        {
            get { return (string)GetValue(LeftActionFontFamilyProperty); }
            set { SetValue(LeftActionFontFamilyProperty, value); }
        }

        public double LeftActionFontSize
        {
            get { return (double)GetValue(LeftActionFontSizeProperty); }
            set { SetValue(LeftActionFontSizeProperty, value); }
        }

        public ImageSource RightActionImageSource
        {
            get { return (ImageSource)GetValue(RightActionImageSourceProperty); }
            set { SetValue(RightActionImageSourceProperty, value); }
        }

        #endregion Public Properties

        #region Protected Properties

        /// <summary>
        /// The centre column holding the title, for bars that show more beneath it.
        /// </summary>
        protected StackLayout TitleLayout { get; }

        #endregion Protected Properties

        #region Protected Methods

        /// <summary>
        /// Applies the bar's properties to its parts; an action with nothing to show is hidden.
        /// </summary>
        protected virtual void UpdateAppearance()
        {
            m_TitleLabel.Text = TitleText;
            m_TitleLabel.TextColor = TitleTextColor;
            m_TitleLabel.FontFamily = TitleFontFamily;
            m_TitleLabel.FontSize = TitleFontSize;

            m_LeftActionImage.Source = LeftActionImageSource;
            // An image counts only when its source is non-null and not empty.
            m_LeftActionImage.IsVisible = LeftActionImageSource != null && !LeftActionImageSource.IsEmpty;
            m_LeftActionLabel.Text = LeftActionLabelText;
            m_LeftActionLabel.IsVisible = !String.IsNullOrEmpty(LeftActionLabelText);
            m_LeftActionLabel.TextColor = LeftActionColor;
            m_LeftActionLabel.FontFamily = LeftActionFontFamily;
            m_LeftActionLabel.FontSize = LeftActionFontSize;
            // Example: no image with the label "Cancel" shows the label alone; no image and no
            // label hides the whole left stack, so its tap target is gone too.
            m_LeftAction.IsVisible = m_LeftActionImage.IsVisible || m_LeftActionLabel.IsVisible;

            m_RightActionImage.Source = RightActionImageSource;
            // Only the source decides here: with no image, the right action is hidden and cannot
            // be tapped.
            m_RightAction.IsVisible = RightActionImageSource != null && !RightActionImageSource.IsEmpty;
        }

        #endregion Protected Methods

        #region Private Methods

        private void OnLeftActionTapped()
        {
            // Copying the delegate to a local keeps the null check and the call on the same set of
            // subscribers.
            EventHandler<HandledEventArgs> handler = LeftActionTapped;
            if (handler != null)
            {
                handler(this, new HandledEventArgs());
            }
            else
            {
                // With no subscriber at all, the bar pops the current page itself; the returned
                // task is not awaited, so this method returns before the pop completes.
                Navigation.PopAsync();
            }
        }

        private void OnRightActionTapped()
        {
            // The right action has no default behaviour; with no subscriber, a tap does nothing.
            RightActionTapped?.Invoke(this, new HandledEventArgs());
        }

        /// <summary>
        /// The shared change callback; because UpdateAppearance is virtual, subclass overrides also
        /// run for these properties.
        /// </summary>
        private static void OnAppearanceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((NavigationBar)bindable).UpdateAppearance();
        }

        #endregion Private Methods
    }
}
