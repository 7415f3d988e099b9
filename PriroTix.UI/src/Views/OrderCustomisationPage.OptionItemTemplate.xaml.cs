/*
 * Builds the item template for the customisation page's option list, where each cell is a two-row
 * grid with a bordered, cached image on top and name and price labels below. Per-item values such
 * as image URL, colours, name and price bind to the option item itself. Shared layout values and
 * the tap command bind through the page's own BindingContext via source: this, so every cell
 * follows the page view model. Fonts, colours and the converter come from GetResource, which
 * checks page resources before application resources.
 */
using Xamarin.Forms.Internals;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;

namespace PriroTix.UI.Views
{
    public partial class OrderCustomisationPage : BasePage
    {
        private DataTemplate CreateOptionItemTemplate()
        {
            // The factory runs for each realised cell, so every item gets its own fresh set of
            // controls rather than sharing instances.
            return new DataTemplate(() =>
            {
                var optionGrid = new Grid
                {
                    Padding = new Thickness(0),
                    Margin = new Thickness(0, 16, 0, 6),
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    RowSpacing = 0,
                    ColumnSpacing = 0,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                // The 57-unit top row matches the image's HeightRequest of 57, keeping every image
                // row the same height whatever the picture loads.
                optionGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(57) });
                optionGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                optionGrid.SetBinding(VisualElement.IsVisibleProperty, "IsVisible");
                // Column definitions come from the page view model, not the item. Neither child
                // sets a column, so both sit in the first column the view model provides.
                optionGrid.SetBinding(Grid.ColumnDefinitionsProperty, new Binding("BindingContext.OptionColumnDefinitions", source: this));

                var tapGesture = new TapGestureRecognizer();
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.SelectOptionItemCommand", source: this));
                // The "." path passes the whole option item as the parameter to
                // SelectOptionItemCommand, so the command knows which cell was tapped.
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                optionGrid.GestureRecognizers.Add(tapGesture);

                var imageFrame = new Simplicity.UI.XF.Frame
                {
                    HasShadow = false,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    CornerRadius = 5f,
                    IsClippedToBounds = true
                };
                // Border width is fixed at 2. Border colour and background bind to the item, so
                // changing those item properties restyles just that cell.
                imageFrame.SetValue(Simplicity.UI.XF.Frame.BorderWidthProperty, 2d);
                imageFrame.SetBinding(Xamarin.Forms.Frame.BorderColorProperty, "BorderColor");
                imageFrame.SetBinding(VisualElement.BackgroundColorProperty, "BackgroundColor");

                var optionImage = new CachedImage
                {
                    Margin = new Thickness(2),
                    HeightRequest = 57
                };
                optionImage.SetBinding(CachedImage.SourceProperty, "ImageUrl");
                optionImage.SetBinding(CachedImage.LoadingPlaceholderProperty, "PlaceholderImageResource");
                // The same resource serves as both loading and error placeholder, so a failed
                // download looks the same as one still in progress.
                optionImage.SetBinding(CachedImage.ErrorPlaceholderProperty, "PlaceholderImageResource");
                optionImage.SetBinding(CachedImage.AspectProperty, new Binding("BindingContext.ImageOptionAspect", source: this));
                optionImage.SetBinding(VisualElement.WidthRequestProperty, new Binding("BindingContext.ImageOptionWidth", source: this));

                imageFrame.Content = optionImage;
                optionGrid.Children.Add(imageFrame);

                var textGrid = new Grid
                {
                    BackgroundColor = Color.Transparent,
                    RowSpacing = 0,
                    ColumnSpacing = 0,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(0),
                    Margin = new Thickness(0, 8, 0, 4)
                };
                // Row 1 puts the text block under the image row; the auto height lets wrapped
                // names grow the cell.
                Grid.SetRow(textGrid, 1);
                textGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                textGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                textGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var nameLabel = new Simplicity.UI.XF.Label
                {
                    FontSize = 12,
                    FontFamily = (string)GetResource("PeltebexSixInch"),
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    LineBreakMode = LineBreakMode.WordWrap,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    TextColor = (Color)GetResource("Grey70")
                };
                nameLabel.SetBinding(Simplicity.UI.XF.Label.TextProperty, "Name");
                textGrid.Children.Add(nameLabel);

                var priceLabel = new Simplicity.UI.XF.Label
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    FontSize = 12,
                    FontFamily = (string)GetResource("PeltebexFootLong"),
                    Margin = new Thickness(0),
                    LineBreakMode = LineBreakMode.WordWrap,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    TextColor = (Color)GetResource("Black")
                };
                Grid.SetRow(priceLabel, 1);
                // Visibility comes from Price passed through the ZeroToBooleanConverter resource,
                // while the shown text comes from the separate PriceLabelExtended property.
                priceLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("Price", converter: (IValueConverter)GetResource("ZeroToBooleanConverter")));
                priceLabel.SetBinding(Simplicity.UI.XF.Label.TextProperty, "PriceLabelExtended");
                textGrid.Children.Add(priceLabel);

                optionGrid.Children.Add(textGrid);
                return optionGrid;
            });
        }

        /// <summary>
        /// The page's own Resources are checked first. A key found in neither the page nor
        /// Application.Current.Resources makes the indexer throw. Callers cast the result directly,
        /// so a value of the wrong type fails while the cell is being built.
        /// </summary>
        private object GetResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}
