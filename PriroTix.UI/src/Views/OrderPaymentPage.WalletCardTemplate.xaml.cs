/*
 * Builds, in code, the item template for a saved wallet card on the order payment page. Each item
 * gets a fresh layout: an optional caption, then a bordered frame holding a checkbox, the card
 * number and the provider logo, with a transparent button laid over them. Item properties bind to
 * the per-item context, while the caption text and the select command bind through the page's own
 * BindingContext. FindResource supplies colours and styles, checking page resources before
 * application ones.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriroTix.UI.Views
{
    public partial class OrderPaymentPage : BasePage
    {
        /// <summary>
        /// Page resources win over application resources with the same key; a key absent from both
        /// fails in the application dictionary's indexer rather than returning null.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }

        public DataTemplate LoadDataTemplate()
        {
            // The factory runs once for each item the template is applied to, so every row gets
            // its own control tree and its own bindings.
            return new DataTemplate(() =>
            {
                var paymentPage = new StackLayout { Spacing = 0 };
                var newPaymentLabel = new Simplicity.UI.XF.Label
                {
                    TextColor = (Color)FindResource("Grey60"),
                    Style = FindResource("Body2Short") as Style,
                    Margin = new Thickness(0, 20, 0, 7)
                };
                // With source set to the page, this path reaches the page view model's caption
                // text, whereas the IsVisible binding below has no source and resolves against the
                // item.
                newPaymentLabel.SetBinding(Simplicity.UI.XF.Label.TextProperty, new Binding("BindingContext.NewPaymentOptionText", source: this));
                newPaymentLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsSaveNewPaymentOption"));

                paymentPage.Children.Add(newPaymentLabel);

                var frame = new Simplicity.UI.XF.Frame()
                {
                    BackgroundColor = Color.White,
                    CornerRadius = 6,
                    Margin = new Thickness(0, 6),
                    HeightRequest = 76,
                    Padding = new Thickness(0),
                    HasShadow = false
                };

                // Border colour and width come from the item, so each card can show its own
                // selected or unselected look.
                frame.SetBinding(Frame.BorderColorProperty, new Binding("DefaultFrameBorderColor"));
                frame.SetBinding(Simplicity.UI.XF.Frame.BorderWidthProperty, new Binding("DefaultFrameBorderWidth"));

                var stack = new StackLayout() { Spacing = 0 };

                var grid = new Grid();

                var innerStack = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0, HorizontalOptions = LayoutOptions.FillAndExpand };

                var cardSelectedImage = new CustomRenderers.CustomCheckBox()
                {
                    CheckedImage = new ImageSourceConverter().ConvertFromInvariantString("SelectedRestGreen") as ImageSource,
                    UncheckedImage = new ImageSourceConverter().ConvertFromInvariantString("UnselectedRestGreen") as ImageSource,
                    Margin = new OnPlatform<Thickness>
                    {
                        Android = new Thickness(20, 28, 16, 28),
                        iOS = new Thickness(8, 16, 2, 16)
                    },
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                // The checkbox shows which card is the default; it is laid out beneath the overlay
                // button added later in the same grid cell.
                cardSelectedImage.SetBinding(CheckBox.IsCheckedProperty, new Binding("IsDefault"));
                innerStack.Children.Add(cardSelectedImage);

                var cardLabel = new Simplicity.UI.XF.Label()
                {
                    TextColor = Color.Black,
                    VerticalTextAlignment = TextAlignment.Center,
                    FontSize =
                        Device.RuntimePlatform == Device.Android
                        ? 16
                        : 16,
                    Margin = new OnPlatform<Thickness>
                    {
                        Android = new Thickness(0, 0, 0, 0),
                        iOS = new Thickness(0, 1, 0, 1)
                    },
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                };
                cardLabel.SetBinding(Simplicity.UI.XF.Label.TextProperty, new Binding("FormattedCardNumber"));
                cardLabel.SetBinding(Label.FontFamilyProperty, new Binding("DefaultFontName"));
                innerStack.Children.Add(cardLabel);

                var cardIcon = new Image()
                {
                    WidthRequest = 52,
                    HeightRequest = 36,
                    Margin = new Thickness(20, 20, 20, 20)
                };
                cardIcon.SetBinding(Image.SourceProperty, new Binding("CardProviderLogo"));
                innerStack.Children.Add(cardIcon);

                // With no rows or columns declared, the grid puts every child in the same cell, so
                // later children draw on top of earlier ones.
                grid.Children.Add(innerStack);
                // A transparent button sits over the whole card row and catches taps on it.
                var cardTapGestureRecognizer = new Button
                {
                    BackgroundColor = Color.Transparent,
                    HeightRequest = 10,
                };
                // The command is resolved on the page view model through the page source, since
                // the item context does not carry it.
                cardTapGestureRecognizer.SetBinding(
                    Button.CommandProperty,
                    new Binding("BindingContext.SelectWalletCardCommand", source: this));
                // The tapped item's PaymentId is passed as the parameter, which tells the shared
                // command which card was chosen.
                cardTapGestureRecognizer.SetBinding(Button.CommandParameterProperty, new Binding("PaymentId"));
                grid.Children.Add(cardTapGestureRecognizer);

                stack.Children.Add(grid);

                frame.Content = stack;
                paymentPage.Children.Add(frame);

                return paymentPage;
            });
        }
    }
}
