/*
 * Adds a show/hide toggle to the base text field for password entry. The base class owns the text
 * field and the field grid; this class puts a tappable icon in the grid's second column.
 * UpdatePassword keeps the field's masking, the icon's visibility and the icon's image in step.
 * Every password property change, every icon tap and every text change ends in UpdatePassword, and
 * text changes are also copied back into Text and raised again as TextChanged.
 */
using System;
using Xamarin.Forms;

namespace Simplicity.UI.XF
{
    /// <summary>
    /// A material design text field (see <see cref="MaterialEntryBase"/>). A password field has an
    /// eye icon that shows and hides what is typed; the icon appears once something is typed, or
    /// always with AlwaysShowPasswordIcon.
    /// </summary>
    public class MaterialEntry : MaterialEntryBase
    {
        #region Bindable Properties

        /// <summary>
        /// Each of the four properties here recomputes masking, icon visibility and icon image
        /// together through UpdatePassword, so they can be set in any order.
        /// </summary>
        public static readonly BindableProperty IsPasswordProperty = BindableProperty.Create(
            propertyName: nameof(IsPassword),
            returnType: typeof(bool),
            declaringType: typeof(MaterialEntry),
            defaultValue: false,
            propertyChanged: (bindable, oldValue, newValue) => ((MaterialEntry)bindable).UpdatePassword());

        public static readonly BindableProperty AlwaysShowPasswordIconProperty = BindableProperty.Create(
            propertyName: nameof(AlwaysShowPasswordIcon),
            returnType: typeof(bool),
            declaringType: typeof(MaterialEntry),
            defaultValue: false,
            propertyChanged: (bindable, oldValue, newValue) => ((MaterialEntry)bindable).UpdatePassword());

        public static readonly BindableProperty ShowPasswordImageSourceProperty = BindableProperty.Create(
            propertyName: nameof(ShowPasswordImageSource),
            returnType: typeof(ImageSource),
            declaringType: typeof(MaterialEntry),
            defaultValue: null,
            propertyChanged: (bindable, oldValue, newValue) => ((MaterialEntry)bindable).UpdatePassword());

        public static readonly BindableProperty HidePasswordImageSourceProperty = BindableProperty.Create(
            propertyName: nameof(HidePasswordImageSource),
            returnType: typeof(ImageSource),
            declaringType: typeof(MaterialEntry),
            defaultValue: null,
            propertyChanged: (bindable, oldValue, newValue) => ((MaterialEntry)bindable).UpdatePassword());

        #endregion
        #region Fields

        /// <summary>
        /// Sized for 24-unit icons and hidden until UpdatePassword finds a reason to show it.
        /// </summary>
        private readonly Image m_PasswordIcon = new Image { WidthRequest = 24, HeightRequest = 24, VerticalOptions = LayoutOptions.Center, IsVisible = false };
        /// <summary>
        /// Whether the user has asked to see the password; only the icon tap changes it, and it
        /// keeps its value while IsPassword is turned off and back on.
        /// </summary>
        private bool m_IsPasswordShown;

        #endregion
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="MaterialEntry"/> class.
        /// </summary>
        public MaterialEntry()
        {
            m_PasswordIcon.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    m_IsPasswordShown = !m_IsPasswordShown;
                    UpdatePassword();
                })
            });
            // Column 1 is the Auto-width column that the base constructor adds, and that
            // constructor runs before this one, so the icon sits to the right of the text field.
            m_FieldGrid.Children.Add(m_PasswordIcon, 1, 0);
        }

        #endregion
        #region Properties

        /// <summary>
        /// Raised when the text changes.
        /// </summary>
        public event EventHandler<TextChangedEventArgs> TextChanged;

        public bool IsPassword
        {
            get { return (bool)GetValue(IsPasswordProperty); }
            set { SetValue(IsPasswordProperty, value); }
        }

        public bool AlwaysShowPasswordIcon
        {
            get { return (bool)GetValue(AlwaysShowPasswordIconProperty); }
            set { SetValue(AlwaysShowPasswordIconProperty, value); }
        }

        /// <summary>
        /// The icon that shows the password (shown while it is hidden).
        /// </summary>
        public ImageSource ShowPasswordImageSource
        {
            get { return (ImageSource)GetValue(ShowPasswordImageSourceProperty); }
            set { SetValue(ShowPasswordImageSourceProperty, value); }
        }

        /// <summary>
        /// The icon that hides the password (shown while it is shown).
        /// </summary>
        public ImageSource HidePasswordImageSource
        {
            get { return (ImageSource)GetValue(HidePasswordImageSourceProperty); }
            set { SetValue(HidePasswordImageSourceProperty, value); }
        }

        #endregion
        #region Methods

        protected override void OnFieldTextChanged(string oldText, string newText)
        {
            // Copies typed text into the bindable Text so two-way bindings receive it; the base
            // handler then finds that the field already holds this text and does not write it
            // back, which ends the round trip.
            Text = newText;
            // Runs after the text is stored because the icon's visibility depends on whether the
            // field is empty.
            UpdatePassword();
            TextChanged?.Invoke(this, new TextChangedEventArgs(oldText, newText));
        }

        private void UpdatePassword()
        {
            // Example: with IsPassword true and no tap yet, the field is masked; one tap sets
            // m_IsPasswordShown and unmasks it. With IsPassword false the field is never masked,
            // whatever the flag holds.
            m_TextField.IsPassword = IsPassword && !m_IsPasswordShown;
            // With IsPassword true and AlwaysShowPasswordIcon false, the icon stays hidden while
            // the field is empty and appears after the first character.
            m_PasswordIcon.IsVisible = IsPassword && (AlwaysShowPasswordIcon || !string.IsNullOrEmpty(m_TextField.Text));
            // The image shows the action the next tap will take: the hide image while the text is
            // visible, the show image while it is masked.
            m_PasswordIcon.Source = m_IsPasswordShown ? HidePasswordImageSource : ShowPasswordImageSource;
        }

        #endregion
    }
}
