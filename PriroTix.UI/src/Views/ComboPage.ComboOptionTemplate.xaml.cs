/*
 * Builds in code the item template for the combo page's option list. Each item is a grid with a
 * bordered image tile in the top row and name and price text in the bottom row. Per-option values
 * such as visibility, colors, image, name and price bind to the option item itself. Column layout,
 * image sizing and the tap command bind through `Combo`'s BindingContext, so one page-level view
 * model drives every item. Fonts, colors and the converter are looked up by key, in the page's
 * resources first and then the application's.
 */
using FFImageLoading.Forms;
using Simplicity.Internationalization;
using Peltebex.Game.Models;
using Peltebex.Order.Models;
using PriroTix.AppResources;
using PriroTix.UI.Game;
using PriroTix.UI.ViewModels;
using Peltebex.NornenorSettings.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriroTix.UI.Views
{
    public partial class ComboPage : BasePage
    {
        public ComboPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The page's own dictionary wins over the application dictionary when both hold the key.
        /// Callers cast the result directly, so a missing or wrongly typed resource fails when an
        /// item is built, not when the template is created.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }

        private DataTemplate CreateComboOptionTemplate()
        {
            // The factory runs for each item the list materializes, so every option gets its own
            // view instances and the FindResource lookups below repeat per item.
            return new DataTemplate(() =>
            {
                // Row 0 is fixed at 57 to match the image's HeightRequest, and row 1 sizes to the
                // text. Columns are not defined here because they come from the binding below.
                var grid = new Grid
                {
                    Padding = new Thickness(0),
                    Margin = new Thickness(6, 16, 0, 6),
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    RowSpacing = 0,
                    ColumnSpacing = 0,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    RowDefinitions = new RowDefinitionCollection
                    {
                        new RowDefinition { Height = 57 },
                        new RowDefinition { Height = GridLength.Auto }
                    }
                };
                grid.SetBinding(VisualElement.IsVisibleProperty, "IsVisible");
                // An item's BindingContext is its option, so page-wide settings are reached by
                // binding to `Combo` with a BindingContext path instead.
                grid.SetBinding(Grid.ColumnDefinitionsProperty, new Binding("BindingContext.OptionColumnDefinitions", source: Combo));

                var tap = new TapGestureRecognizer();
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.SelectOptionItemCommand", source: Combo));
                // The path "." passes the option item itself, so the shared command can tell which
                // option was tapped.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                grid.GestureRecognizers.Add(tap);

                var frame = new Simplicity.UI.XF.Frame
                {
                    HasShadow = false,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    Margin = new Thickness(0, 0, 0, 0),
                    Padding = new Thickness(0),
                    CornerRadius = 5f,
                    IsClippedToBounds = true
                };
                // The border width is given as a double (2d) to match the bindable property's
                // type.
                frame.SetValue(Simplicity.UI.XF.Frame.BorderWidthProperty, 2d);
                frame.SetBinding(Frame.BorderColorProperty, "BorderColor");
                frame.SetBinding(VisualElement.BackgroundColorProperty, "BackgroundColor");

                var image = new CachedImage
                {
                    Margin = new Thickness(2),
                    HeightRequest = 57
                };
                image.SetBinding(CachedImage.SourceProperty, "ImageUrl");
                image.SetBinding(CachedImage.LoadingPlaceholderProperty, "PlaceholderImageResource");
                // The same placeholder is shown while the image loads and when loading fails.
                image.SetBinding(CachedImage.ErrorPlaceholderProperty, "PlaceholderImageResource");
                image.SetBinding(CachedImage.AspectProperty, new Binding("BindingContext.ImageOptionAspect", source: Combo));
                image.SetBinding(VisualElement.WidthRequestProperty, new Binding("BindingContext.ImageOptionWidth", source: Combo));

                frame.Content = image;
                // No row or column is set, so the frame sits in row 0, column 0.
                grid.Children.Add(frame);

                var textGrid = new Grid
                {
                    BackgroundColor = Color.Transparent,
                    RowSpacing = 0,
                    ColumnSpacing = 0,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(0),
                    Margin = new Thickness(0, 8, 0, 4),
                    RowDefinitions = new RowDefinitionCollection
                    {
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto }
                    },
                    ColumnDefinitions = new ColumnDefinitionCollection
                    {
                        new ColumnDefinition { Width = GridLength.Star }
                    }
                };
                // Places the text block in the outer grid's auto-sized second row, under the
                // image.
                Grid.SetRow(textGrid, 1);

                var nameLabel = new Simplicity.UI.XF.Label
                {
                    FontSize = 12,
                    FontFamily = (string)FindResource("PeltebexSixInch"),
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    LineBreakMode = LineBreakMode.WordWrap,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    TextColor = (Color)FindResource("Grey70")
                };
                nameLabel.SetBinding(Simplicity.UI.XF.Label.TextProperty, "DisplayName");
                textGrid.Children.Add(nameLabel);

                var priceLabel = new Simplicity.UI.XF.Label
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    FontSize = 12,
                    FontFamily = (string)FindResource("PeltebexFootLong"),
                    Margin = new Thickness(0),
                    LineBreakMode = LineBreakMode.WordWrap,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    TextColor = (Color)FindResource("Black")
                };
                // Shows or hides the price from the option's Upcharge through the shared
                // ZeroToBooleanConverter resource.
                priceLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("Upcharge", converter: (IValueConverter)FindResource("ZeroToBooleanConverter")));
                // The name label has no row set and so stays in row 0, which puts the price
                // beneath it.
                Grid.SetRow(priceLabel, 1);
                priceLabel.SetBinding(Simplicity.UI.XF.Label.TextProperty, "PriceLabelExtended");
                textGrid.Children.Add(priceLabel);

                grid.Children.Add(textGrid);
                return grid;
            });
        }
    }
}
