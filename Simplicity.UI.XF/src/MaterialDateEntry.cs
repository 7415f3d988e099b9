using System;
using Xamarin.Forms;

namespace Simplicity.UI.XF
{
    /// <summary>
    /// A material design field for one part of a date, e.g. the day (see
    /// <see cref="MaterialEntryBase"/>). It holds at most CharacterLimit characters: what is typed
    /// past the limit is cut off and handed on in TextChanged, so the page can carry it into the
    /// next field.
    /// </summary>
    public class MaterialDateEntry : MaterialEntryBase
    {
        #region Bindable Properties

        public static readonly BindableProperty CharacterLimitProperty = BindableProperty.Create(
            propertyName: nameof(CharacterLimit),
            returnType: typeof(int),
            declaringType: typeof(MaterialDateEntry),
            defaultValue: 0);

        public static readonly BindableProperty HideErrorMessageProperty = BindableProperty.Create(
            propertyName: nameof(HideErrorMessage),
            returnType: typeof(bool),
            declaringType: typeof(MaterialDateEntry),
            defaultValue: false,
            propertyChanged: (bindable, oldValue, newValue) => ((MaterialDateEntry)bindable).UpdateError());

        public static readonly BindableProperty PlaceholderHorizontalOffsetProperty = BindableProperty.Create(
            propertyName: nameof(PlaceholderHorizontalOffset),
            returnType: typeof(double),
            declaringType: typeof(MaterialDateEntry),
            defaultValue: 0d,
            propertyChanged: (bindable, oldValue, newValue) => ((MaterialDateEntry)bindable).m_PlaceholderLabel.TranslationX = (double)newValue);

        public static readonly BindableProperty TextEntryModeProperty = BindableProperty.Create(
            propertyName: nameof(TextEntryMode),
            returnType: typeof(TextEntryMode),
            declaringType: typeof(MaterialDateEntry),
            defaultValue: TextEntryMode.Filled,
            propertyChanged: (bindable, oldValue, newValue) => ((MaterialDateEntry)bindable).UpdateEntryMode());

        public static readonly BindableProperty HorizontalTextAlignmentProperty = BindableProperty.Create(
            propertyName: nameof(HorizontalTextAlignment),
            returnType: typeof(TextAlignment),
            declaringType: typeof(MaterialDateEntry),
            defaultValue: TextAlignment.Start,
            propertyChanged: (bindable, oldValue, newValue) =>
            {
                var entry = (MaterialDateEntry)bindable;
                entry.m_TextField.HorizontalTextAlignment = (TextAlignment)newValue;
                entry.m_PlaceholderLabel.HorizontalTextAlignment = (TextAlignment)newValue;
            });

        #endregion
        #region Fields

        /// <summary>
        /// The text the field was cut to, until its change arrives (Forms may deliver it after the
        /// change being handled); that change is not reported again.
        /// </summary>
        private string m_TruncatedText;

        #endregion
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="MaterialDateEntry"/> class.
        /// </summary>
        public MaterialDateEntry()
        {
            UpdateEntryMode();
        }

        #endregion
        #region Properties

        /// <summary>
        /// Raised when the text changes.
        /// </summary>
        public event EventHandler<TextChangedExtendedEventArgs> TextChanged;

        /// <summary>
        /// The most characters the field holds; 0 for no limit.
        /// </summary>
        public int CharacterLimit
        {
            get { return (int)GetValue(CharacterLimitProperty); }
            set { SetValue(CharacterLimitProperty, value); }
        }

        /// <summary>
        /// Shows an error only by the field's colour, without the error line.
        /// </summary>
        public bool HideErrorMessage
        {
            get { return (bool)GetValue(HideErrorMessageProperty); }
            set { SetValue(HideErrorMessageProperty, value); }
        }

        public double PlaceholderHorizontalOffset
        {
            get { return (double)GetValue(PlaceholderHorizontalOffsetProperty); }
            set { SetValue(PlaceholderHorizontalOffsetProperty, value); }
        }

        public TextEntryMode TextEntryMode
        {
            get { return (TextEntryMode)GetValue(TextEntryModeProperty); }
            set { SetValue(TextEntryModeProperty, value); }
        }

        public TextAlignment HorizontalTextAlignment
        {
            get { return (TextAlignment)GetValue(HorizontalTextAlignmentProperty); }
            set { SetValue(HorizontalTextAlignmentProperty, value); }
        }

        protected override bool ShowsErrorMessage => !HideErrorMessage;

        #endregion
        #region Methods

        /// <summary>
        /// Moves the cursor to the given position of the text.
        /// </summary>
        public void SetCursorPosition(int position)
        {
            m_TextField.CursorPosition = position;
        }

        protected override void OnFieldTextChanged(string oldText, string newText)
        {
            if (m_TruncatedText != null && newText == m_TruncatedText)
            {
                m_TruncatedText = null;
                return;
            }

            newText = newText ?? string.Empty;
            oldText = oldText ?? string.Empty;
            string excludedText = null;

            if (CharacterLimit > 0 && newText.Length > CharacterLimit)
            {
                excludedText = newText.Substring(CharacterLimit);
                newText = newText.Substring(0, CharacterLimit);

                m_TruncatedText = newText;
                m_TextField.Text = newText;
            }

            Text = newText;
            UpdatePlaceholder();

            var cursorIsAtEnd = (newText + excludedText).StartsWith(oldText) || oldText.StartsWith(newText);
            TextChanged?.Invoke(this, new TextChangedExtendedEventArgs(oldText, newText, excludedText, cursorIsAtEnd));
        }

        private void UpdateEntryMode()
        {
            var isOutlined = TextEntryMode == TextEntryMode.Outlined;
            m_TextField.BorderWidth = isOutlined ? 1 : 0;
            m_TextField.BorderRadius = isOutlined ? 4 : 0;
        }

        #endregion
    }
}
