using System;
using Xamarin.Forms;

namespace Simplicity.UI.XF.Popup
{
    /// <summary>
    /// A plain message popup: a title, a message, an OK button and, when its text is given, a
    /// cancel button. OK completes the dialog with <see cref="PopupDialogResult.Ok"/>, cancel with
    /// <see cref="PopupDialogResult.Cancel"/>. An empty title hides the title.
    /// </summary>
    public class DefaultPopupPage : PopupPage
    {
        #region Constructors

        public DefaultPopupPage(string title, string message, string cancelButtonText, string okButtonText)
        {
            var okButton = new Xamarin.Forms.Button { Text = okButtonText };
            okButton.Clicked += OkButton_Clicked;
            var cancelButton = new Xamarin.Forms.Button { Text = cancelButtonText, IsVisible = !String.IsNullOrEmpty(cancelButtonText) };
            cancelButton.Clicked += CancelButton_Clicked;

            Content = new Xamarin.Forms.Frame
            {
                BackgroundColor = Color.White,
                CornerRadius = 8,
                Margin = new Thickness(24),
                VerticalOptions = LayoutOptions.Center,
                Content = new StackLayout
                {
                    Spacing = 16,
                    Children =
                    {
                        new Xamarin.Forms.Label { Text = title, FontAttributes = FontAttributes.Bold, FontSize = 20, IsVisible = !String.IsNullOrEmpty(title) },
                        new Xamarin.Forms.Label { Text = message },
                        okButton,
                        cancelButton
                    }
                }
            };
        }

        #endregion Constructors

        #region Private Methods

        private async void OkButton_Clicked(object sender, EventArgs e)
        {
            await CompleteDialogAsync(PopupDialogResult.Ok);
        }

        private async void CancelButton_Clicked(object sender, EventArgs e)
        {
            await CompleteDialogAsync(PopupDialogResult.Cancel);
        }

        #endregion Private Methods
    }
}
