using System;
using System.ComponentModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace Simplicity.UI.XF
{
    /// <summary>
    /// A search box: an <see cref="Entry"/> with a cancel button (CancelText) and a clear button,
    /// either of which can be turned off, that runs TextChangedCommand with the new text on each
    /// change.
    /// </summary>
    public class SearchEntry : Entry
    {
        public static readonly BindableProperty CancelTextProperty = BindableProperty.Create(
            propertyName: nameof(CancelText),
            returnType: typeof(string),
            declaringType: typeof(SearchEntry),
            defaultValue: "Cancel");

        /// <summary>
        /// The text shown while the box is empty; the same as Placeholder.
        /// </summary>
        public static readonly BindableProperty PlaceholderTextProperty = BindableProperty.Create(
            propertyName: nameof(PlaceholderText),
            returnType: typeof(string),
            declaringType: typeof(SearchEntry),
            defaultValue: null,
            propertyChanged: (bindable, oldValue, newValue) => ((SearchEntry)bindable).Placeholder = (string)newValue);

        public static readonly BindableProperty DisableCancelButtonProperty = BindableProperty.Create(
            propertyName: nameof(DisableCancelButton),
            returnType: typeof(bool),
            declaringType: typeof(SearchEntry),
            defaultValue: false);

        public static readonly BindableProperty DisableClearButtonProperty = BindableProperty.Create(
            propertyName: nameof(DisableClearButton),
            returnType: typeof(bool),
            declaringType: typeof(SearchEntry),
            defaultValue: false);

        public static readonly BindableProperty TextChangedCommandProperty = BindableProperty.Create(
            propertyName: nameof(TextChangedCommand),
            returnType: typeof(ICommand),
            declaringType: typeof(SearchEntry),
            defaultValue: null);

        /// <summary>
        /// Raised when the cancel button is tapped.
        /// </summary>
        public event EventHandler Cancelled;

        /// <summary>
        /// Initializes a new instance of the <see cref="SearchEntry"/> class.
        /// </summary>
        public SearchEntry()
        {
            TextChanged += (sender, e) =>
            {
                if (TextChangedCommand?.CanExecute(e.NewTextValue) == true)
                    TextChangedCommand.Execute(e.NewTextValue);
            };
        }

        public string CancelText
        {
            get { return (string)GetValue(CancelTextProperty); }
            set { SetValue(CancelTextProperty, value); }
        }

        public string PlaceholderText
        {
            get { return (string)GetValue(PlaceholderTextProperty); }
            set { SetValue(PlaceholderTextProperty, value); }
        }

        public bool DisableCancelButton
        {
            get { return (bool)GetValue(DisableCancelButtonProperty); }
            set { SetValue(DisableCancelButtonProperty, value); }
        }

        public bool DisableClearButton
        {
            get { return (bool)GetValue(DisableClearButtonProperty); }
            set { SetValue(DisableClearButtonProperty, value); }
        }

        public ICommand TextChangedCommand
        {
            get { return (ICommand)GetValue(TextChangedCommandProperty); }
            set { SetValue(TextChangedCommandProperty, value); }
        }

        /// <summary>
        /// The cancel button was tapped: leaves the box and raises <see cref="Cancelled"/>.
        /// Called by the platform renderer.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void SendCancelled()
        {
            Unfocus();
            Cancelled?.Invoke(this, EventArgs.Empty);
        }
    }
}
