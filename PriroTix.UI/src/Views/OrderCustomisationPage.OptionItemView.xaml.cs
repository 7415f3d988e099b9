/*
 * Builds in code the view for one selectable option: a two-row grid with a bordered image in the
 * fixed top row and name and price labels below it. Bindings without a source read the option item
 * that becomes the grid's binding context. Bindings sourced on the page read the page's view model
 * for shared layout values and the select command. Tapping anywhere on the grid passes the item to
 * that command. Fonts, colours and the converter come from the page's resources first, then the
 * application's.
 */
using FFImageLoading.Forms;
using Simplicity.Internationalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriroTix.UI.Views
{
    public partial class OrderCustomisationPage : BasePage
    {
        /// <summary>
        /// Each call creates a new, independent element tree and returns its root grid.
        /// </summary>
        private object CreateOptionItemView()
        {
            var itemGrid = new Grid
            {
                Padding = new Thickness(0),
                Margin = new Thickness(0, 16, 0, 6),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                RowSpacing = 0,
                ColumnSpacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(57) },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            itemGrid.SetBinding(VisualElement.IsVisibleProperty, "IsVisible");
            // Column definitions come from the page's view model, so every item shares one column
            // layout. The frame and text grid set no column, so they sit in column 0.
            itemGrid.SetBinding(Grid.ColumnDefinitionsProperty, new Binding("BindingContext.OptionColumnDefinitions", source: this));

            var tapRecognizer = new TapGestureRecognizer();
            tapRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.SelectOptionItemCommand", source: this));
            // "." binds the parameter to the whole item, so the command receives the tapped option
            // rather than one of its properties.
            tapRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            itemGrid.GestureRecognizers.Add(tapRecognizer);

            var imageFrame = new Simplicity.UI.XF.Frame
            {
                HasShadow = false,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                CornerRadius = 5f,
                IsClippedToBounds = true
            };
            // Border width is a fixed value, while border and background colours are bound per
            // item.
            imageFrame.SetValue(Simplicity.UI.XF.Frame.BorderWidthProperty, 2d);
            imageFrame.SetBinding(Xamarin.Forms.Frame.BorderColorProperty, "BorderColor");
            imageFrame.SetBinding(VisualElement.BackgroundColorProperty, "BackgroundColor");

            // A height of 57 matches the first row's fixed 57-unit height.
            var optionImage = new CachedImage
            {
                Margin = new Thickness(2),
                HeightRequest = 57
            };
            optionImage.SetBinding(CachedImage.SourceProperty, "ImageUrl");
            optionImage.SetBinding(CachedImage.LoadingPlaceholderProperty, "PlaceholderImageResource");
            // The same resource is used while loading and on failure, so an empty or broken
            // ImageUrl still shows the placeholder.
            optionImage.SetBinding(CachedImage.ErrorPlaceholderProperty, "PlaceholderImageResource");
            optionImage.SetBinding(CachedImage.AspectProperty, new Binding("BindingContext.ImageOptionAspect", source: this));
            optionImage.SetBinding(VisualElement.WidthRequestProperty, new Binding("BindingContext.ImageOptionWidth", source: this));

            imageFrame.Content = optionImage;
            itemGrid.Children.Add(imageFrame);

            var textGrid = new Grid
            {
                BackgroundColor = Color.Transparent,
                RowSpacing = 0,
                ColumnSpacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0),
                Margin = new Thickness(0, 8, 0, 4),
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            // Row 1 is auto-sized, so wrapped name and price text can grow below the fixed image
            // row.
            Grid.SetRow(textGrid, 1);

            var nameLabel = new Simplicity.UI.XF.Label
            {
                FontSize = 12,
                FontFamily = (string)FindTemplateResource("PeltebexSixInch"),
                VerticalOptions = LayoutOptions.FillAndExpand,
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                TextColor = (Color)FindTemplateResource("Grey70")
            };
            nameLabel.SetBinding(Simplicity.UI.XF.Label.TextProperty, "Name");
            textGrid.Children.Add(nameLabel);

            var priceLabel = new Simplicity.UI.XF.Label
            {
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.FillAndExpand,
                FontSize = 12,
                FontFamily = (string)FindTemplateResource("PeltebexFootLong"),
                Margin = new Thickness(0),
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                TextColor = (Color)FindTemplateResource("Black")
            };
            // The inverse converter makes IsDummyItem true hide the price label, while false shows
            // it.
            priceLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsDummyItem", converter: (IValueConverter)FindTemplateResource("InverseBooleanConverter")));
            Grid.SetRow(priceLabel, 1);
            priceLabel.SetBinding(Simplicity.UI.XF.Label.TextProperty, "PriceLabelExtended");
            textGrid.Children.Add(priceLabel);

            itemGrid.Children.Add(textGrid);
            return itemGrid;
        }

        /// <summary>
        /// Resources defined on the page take priority over application resources with the same
        /// key. If neither dictionary has the key, the application dictionary's indexer throws. A
        /// value of the wrong type fails at the caller's cast.
        /// </summary>
        private object FindTemplateResource(string key)
        {
            // The page's Resources may be null, so it is checked before TryGetValue.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            return Application.Current.Resources[key];
        }
    }
}
