/*
 * Builds a material-style text field from three stacked parts: a small label that carries the
 * placeholder once it moves up, a grid holding the text field in a star column with an Auto column
 * left for subclasses, and a red error line. Text is kept in step both ways: setting Text writes
 * into the field, and the field's TextChanged is handed to the subclass's OnFieldTextChanged,
 * which stores it back. Focus changes and text changes both refresh the placeholder position,
 * ErrorText drives the field's IsValid and the error line, and the field's Completed and Unfocused
 * events run optional commands.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace Simplicity.UI.XF
{
    /// <summary>
    /// A material design text field: a <see cref="MaterialEntryTextField"/> with its placeholder,
    /// which moves above the field once there is text, and an error line below it.
    /// </summary>
    public abstract class MaterialEntryBase : ContentView
    {
        #region Bindable Properties

        /// <summary>
        /// Two-way by default so a binding receives typed text; each change goes through
        /// OnTextChanged into the inner field.
        /// </summary>
        public static readonly BindableProperty TextProperty = BindableProperty.Create(
            propertyName: nameof(Text),
            returnType: typeof(string),
            declaringType: typeof(MaterialEntryBase),
            defaultValue: null,
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => ((MaterialEntryBase)bindable).OnTextChanged((string)newValue));

        public static readonly BindableProperty PlaceholderTextProperty = BindableProperty.Create(
            propertyName: nameof(PlaceholderText),
            returnType: typeof(string),
            declaringType: typeof(MaterialEntryBase),
            defaultValue: null,
            propertyChanged: (bindable, oldValue, newValue) => ((MaterialEntryBase)bindable).UpdatePlaceholder());

        public static readonly BindableProperty ErrorTextProperty = BindableProperty.Create(
            propertyName: nameof(ErrorText),
            returnType: typeof(string),
            declaringType: typeof(MaterialEntryBase),
            defaultValue: null,
            propertyChanged: (bindable, oldValue, newValue) => ((MaterialEntryBase)bindable).UpdateError());

        /// <summary>
        /// Keyboard, ReturnType and the two styles are passed straight to the inner control on each
        /// change and are not read anywhere else.
        /// </summary>
        public static readonly BindableProperty KeyboardProperty = BindableProperty.Create(
            propertyName: nameof(Keyboard),
            returnType: typeof(Keyboard),
            declaringType: typeof(MaterialEntryBase),
            defaultValue: Keyboard.Default,
            propertyChanged: (bindable, oldValue, newValue) => ((MaterialEntryBase)bindable).m_TextField.Keyboard = (Keyboard)newValue);

        public static readonly BindableProperty ReturnTypeProperty = BindableProperty.Create(
            propertyName: nameof(ReturnType),
            returnType: typeof(ReturnType),
            declaringType: typeof(MaterialEntryBase),
            defaultValue: ReturnType.Default,
            propertyChanged: (bindable, oldValue, newValue) => ((MaterialEntryBase)bindable).m_TextField.ReturnType = (ReturnType)newValue);

        public static readonly BindableProperty PlaceholderStyleProperty = BindableProperty.Create(
            propertyName: nameof(PlaceholderStyle),
            returnType: typeof(Style),
            declaringType: typeof(MaterialEntryBase),
            defaultValue: null,
            propertyChanged: (bindable, oldValue, newValue) => ((MaterialEntryBase)bindable).m_PlaceholderLabel.Style = (Style)newValue);

        public static readonly BindableProperty TextStyleProperty = BindableProperty.Create(
            propertyName: nameof(TextStyle),
            returnType: typeof(Style),
            declaringType: typeof(MaterialEntryBase),
            defaultValue: null,
            propertyChanged: (bindable, oldValue, newValue) => ((MaterialEntryBase)bindable).m_TextField.Style = (Style)newValue);

        /// <summary>
        /// The four command properties have no change callback; their current values are read only
        /// when the field's Completed or Unfocused event fires.
        /// </summary>
        public static readonly BindableProperty CompletedCommandProperty = BindableProperty.Create(
            propertyName: nameof(CompletedCommand),
            returnType: typeof(ICommand),
            declaringType: typeof(MaterialEntryBase),
            defaultValue: null);

        public static readonly BindableProperty CompletedCommandParameterProperty = BindableProperty.Create(
            propertyName: nameof(CompletedCommandParameter),
            returnType: typeof(object),
            declaringType: typeof(MaterialEntryBase),
            defaultValue: null);

        public static readonly BindableProperty UnfocusedCommandProperty = BindableProperty.Create(
            propertyName: nameof(UnfocusedCommand),
            returnType: typeof(ICommand),
            declaringType: typeof(MaterialEntryBase),
            defaultValue: null);

        public static readonly BindableProperty UnfocusedCommandParameterProperty = BindableProperty.Create(
            propertyName: nameof(UnfocusedCommandParameter),
            returnType: typeof(object),
            declaringType: typeof(MaterialEntryBase),
            defaultValue: null);

        #endregion
        #region Fields

        /// <summary>
        /// Protected so subclasses can reach the parts; the placeholder logic reads this field's
        /// own Text, not the bindable Text.
        /// </summary>
        protected readonly MaterialEntryTextField m_TextField = new MaterialEntryTextField();
        /// <summary>
        /// One row and, once the constructor runs, two columns: column 0 takes the remaining width
        /// for the text field, and column 1 sizes to whatever a subclass puts there.
        /// </summary>
        protected readonly Grid m_FieldGrid = new Grid { ColumnSpacing = 0, RowSpacing = 0 };
        /// <summary>
        /// Both labels start hidden; UpdatePlaceholder and UpdateError decide when they appear.
        /// </summary>
        protected readonly Xamarin.Forms.Label m_PlaceholderLabel = new Xamarin.Forms.Label { FontSize = 12, IsVisible = false };
        protected readonly Xamarin.Forms.Label m_ErrorLabel = new Xamarin.Forms.Label { FontSize = 12, TextColor = Color.Red, IsVisible = false };

        #endregion
        #region Constructor

        protected MaterialEntryBase()
        {
            m_FieldGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            m_FieldGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            m_FieldGrid.Children.Add(m_TextField, 0, 0);

            // The subclass decides what to do with field edits; the base only forwards the old and
            // new text.
            m_TextField.TextChanged += (sender, e) => OnFieldTextChanged(e.OldTextValue, e.NewTextValue);
            // Gaining focus moves the placeholder above the field even while the field is empty.
            m_TextField.Focused += (sender, e) => UpdatePlaceholder();
            m_TextField.Completed += (sender, e) => Execute(CompletedCommand, CompletedCommandParameter);
            // On leaving the field, the placeholder drops back inside if the field is empty, and
            // then the optional command runs.
            m_TextField.Unfocused += (sender, e) =>
            {
                UpdatePlaceholder();
                Execute(UnfocusedCommand, UnfocusedCommandParameter);
            };

            // The stack puts the placeholder label on top, the field in the middle and the error
            // line below, two units apart.
            Content = new StackLayout
            {
                Spacing = 2,
                Children = { m_PlaceholderLabel, m_FieldGrid, m_ErrorLabel }
            };
        }

        #endregion
        #region Properties

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public string PlaceholderText
        {
            get { return (string)GetValue(PlaceholderTextProperty); }
            set { SetValue(PlaceholderTextProperty, value); }
        }

        public string ErrorText
        {
            get { return (string)GetValue(ErrorTextProperty); }
            set { SetValue(ErrorTextProperty, value); }
        }

        public Keyboard Keyboard
        {
            get { return (Keyboard)GetValue(KeyboardProperty); }
            set { SetValue(KeyboardProperty, value); }
        }

        public ReturnType ReturnType
        {
            get { return (ReturnType)GetValue(ReturnTypeProperty); }
            set { SetValue(ReturnTypeProperty, value); }
        }

        public Style PlaceholderStyle
        {
            get { return (Style)GetValue(PlaceholderStyleProperty); }
            set { SetValue(PlaceholderStyleProperty, value); }
        }

        public Style TextStyle
        {
            get { return (Style)GetValue(TextStyleProperty); }
            set { SetValue(TextStyleProperty, value); }
        }

        public ICommand CompletedCommand
        {
            get { return (ICommand)GetValue(CompletedCommandProperty); }
            set { SetValue(CompletedCommandProperty, value); }
        }

        public object CompletedCommandParameter
        {
            get { return GetValue(CompletedCommandParameterProperty); }
            set { SetValue(CompletedCommandParameterProperty, value); }
        }

        public ICommand UnfocusedCommand
        {
            get { return (ICommand)GetValue(UnfocusedCommandProperty); }
            set { SetValue(UnfocusedCommandProperty, value); }
        }

        public object UnfocusedCommandParameter
        {
            get { return GetValue(UnfocusedCommandParameterProperty); }
            set { SetValue(UnfocusedCommandParameterProperty, value); }
        }

        #endregion
        #region Methods

        /// <summary>
        /// Puts the cursor in the text field.
        /// </summary>
        public new bool Focus()
        {
            // Hides ContentView.Focus so that callers focus the inner text field rather than this
            // container; returns whatever the field's Focus returns.
            return m_TextField.Focus();
        }

        /// <summary>
        /// The text field's text changed (by typing or by <see cref="Text"/>).
        /// </summary>
        protected abstract void OnFieldTextChanged(string oldText, string newText);

        /// <summary>
        /// Whether the error line is shown when there is an error.
        /// </summary>
        protected virtual bool ShowsErrorMessage => true;

        /// <summary>
        /// The comparison stops a loop: writing the field raises its TextChanged, the subclass
        /// copies that text into Text again, and because the field already matches, nothing is
        /// written the second time.
        /// </summary>
        private void OnTextChanged(string text)
        {
            if (m_TextField.Text != text)
                m_TextField.Text = text;
            UpdatePlaceholder();
        }

        /// <summary>
        /// The placeholder sits in the empty field, and above it once the field has text or the
        /// cursor.
        /// </summary>
        protected void UpdatePlaceholder()
        {
            // Example: with PlaceholderText "Email", an empty unfocused field shows "Email" inside
            // itself and hides the label; typing "a" or focusing moves "Email" into the label and
            // clears the field's own placeholder.
            var isAbove = !string.IsNullOrEmpty(m_TextField.Text) || m_TextField.IsFocused;
            m_PlaceholderLabel.Text = PlaceholderText;
            // A null or empty PlaceholderText keeps the label hidden in every state, so no empty
            // line is reserved above the field.
            m_PlaceholderLabel.IsVisible = isAbove && !string.IsNullOrEmpty(PlaceholderText);
            m_TextField.Placeholder = isAbove ? null : PlaceholderText;
        }

        protected void UpdateError()
        {
            // Null and empty both count as no error, which clears the invalid state and hides the
            // line.
            var hasError = !string.IsNullOrEmpty(ErrorText);
            m_TextField.IsValid = !hasError;
            m_ErrorLabel.Text = ErrorText;
            // The field is marked invalid even when a subclass turns ShowsErrorMessage off; only
            // the line below the field is suppressed.
            m_ErrorLabel.IsVisible = hasError && ShowsErrorMessage;
        }

        private static void Execute(ICommand command, object parameter)
        {
            // A null command, or one whose CanExecute returns false for this parameter, is skipped
            // without error.
            if (command?.CanExecute(parameter) == true)
                command.Execute(parameter);
        }

        #endregion
    }
}
