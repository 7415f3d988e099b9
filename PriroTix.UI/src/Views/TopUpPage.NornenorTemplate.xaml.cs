/*
 * Builds, in code, the view for one card entry on the top-up page: a white rounded frame holding a
 * check box, the card's label and its formatted number, with a transparent button laid over the
 * row. Each per-entry value is bound by property path to the frame's binding context, while the
 * select command comes from the enclosing TopUpPage's binding context. ForPlatform supplies the
 * margins and paddings that differ between Android and iOS.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Simplicity.Internationalization;
using PriroTix.UI.CustomRenderers;

namespace PriroTix.UI.Views
{
    public partial class TopUpPage : BasePage
    {
        private sealed partial class NornenorTemplate
        {
            /// <summary>
            /// Creates a fresh element tree on each call, so no view is shared between entries.
            /// Nothing here sets a binding context, so every path below resolves against whatever
            /// item the returned frame is given.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var frame = new Simplicity.UI.XF.Frame
                {
                    BackgroundColor = Color.White,
                    CornerRadius = 6f,
                    Margin = new Thickness(0, 6),
                    HeightRequest = 76,
                    Padding = new Thickness(0),
                    HasShadow = false
                };
                // Border colour and width are bound rather than fixed, so they follow the item's
                // values.
                frame.SetBinding(Frame.BorderColorProperty, "DefaultFrameBorderColor");
                frame.SetBinding(Simplicity.UI.XF.Frame.BorderWidthProperty, "DefaultFrameBorderWidth");

                var outerStack = new StackLayout { Spacing = 0 };
                var grid = new Grid();

                var rowStack = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 0,
                    HorizontalOptions = LayoutOptions.Start
                };

                // On Android the check box gets margins of 20 left, 28 top, 16 right and 28
                // bottom. On iOS they are 8, 16, 2 and 16, and any other platform gets zero.
                var checkBox = new CustomCheckBox
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Margin = ForPlatform(new Thickness(20, 28, 16, 28), new Thickness(8, 16, 2, 16))
                };
                checkBox.SetValue(CustomCheckBox.CheckedImageProperty, ImageSource.FromFile("SelectedRestGreen"));
                checkBox.SetValue(CustomCheckBox.UncheckedImageProperty, ImageSource.FromFile("UnselectedRestGreen"));
                // The checked state shows the item's IsDefault value.
                checkBox.SetBinding(CheckBox.IsCheckedProperty, "IsDefault");
                rowStack.Children.Add(checkBox);

                // Only iOS adds an 11-unit bottom padding under the text.
                var textStack = new StackLayout
                {
                    Spacing = 0,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Padding = ForPlatform(new Thickness(0), new Thickness(0, 0, 0, 11))
                };

                var cardLabel = new Simplicity.UI.XF.Label { TextColor = Color.Black };
                cardLabel.SetBinding(Simplicity.UI.XF.Label.TextProperty, "CardLabel");
                cardLabel.SetDynamicResource(VisualElement.StyleProperty, "Body2Long");
                cardLabel.SetBinding(Label.FontFamilyProperty, "DefaultFontName");
                textStack.Children.Add(cardLabel);

                var numberLabel = new Simplicity.UI.XF.Label();
                numberLabel.SetBinding(Simplicity.UI.XF.Label.TextProperty, "FormattedCardNumber");
                // When HasCardNumber is false the number line is hidden, leaving only the card
                // label.
                numberLabel.SetBinding(VisualElement.IsVisibleProperty, "HasCardNumber");
                numberLabel.SetDynamicResource(Label.TextColorProperty, "Grey60");
                numberLabel.SetDynamicResource(VisualElement.StyleProperty, "Body1Long");
                numberLabel.Margin = new Thickness(0, 6, 0, 0);
                textStack.Children.Add(numberLabel);

                rowStack.Children.Add(textStack);
                grid.Children.Add(rowStack);

                // Added after rowStack with no row or column set, the button shares grid cell 0,0
                // and is drawn over the row.
                var selectButton = new Button { BackgroundColor = Color.Transparent };
                // The command is not on the item, so the binding walks up to the ancestor
                // TopUpPage and reads SelectNornenorCommand from that page's BindingContext.
                selectButton.SetBinding(Button.CommandProperty, new Binding(
                    "BindingContext.SelectNornenorCommand",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(TopUpPage))));
                // The parameter stays bound to the item, so the command receives this entry's
                // CardNumber.
                selectButton.SetBinding(Button.CommandParameterProperty, "CardNumber");
                grid.Children.Add(selectButton);

                outerStack.Children.Add(grid);
                frame.Content = outerStack;
                return frame;
            }

            /// <summary>
            /// Maps the running platform to one of two thicknesses, taking Android first and iOS
            /// second; any other platform gets a zero thickness rather than either one.
            /// </summary>
            private static Thickness ForPlatform(Thickness android, Thickness ios)
            {
                switch (Device.RuntimePlatform)
                {
                    case Device.Android:
                        return android;
                    case Device.iOS:
                        return ios;
                    default:
                        return new Thickness(0);
                }
            }
        }
    }
}
