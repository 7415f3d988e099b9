/*
 * Builds in code a row that shows two products side by side on the order category page. Each row
 * binds to a pair context with Item1 and Item2 and their visibility flags. Each column stacks a
 * clipped cached image over a name label and a price label. A tap sends a ProductId to
 * ProductSelectedCommand, found through the element named "OrderCategory".
 */
using FFImageLoading.Forms;
using PriroTix.UI.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriroTix.UI.Views
{
    public partial class OrderCategoryPage : BasePage
    {
        private View CreateProductPairView()
        {
            var pairLayout = new StackLayout
            {
                Padding = new Thickness(0),
                Orientation = StackOrientation.Horizontal
            };

            // The row also carries its own tap bound to Item2.ProductId, in addition to the tap
            // each column gets in CreateProductItemView.
            pairLayout.GestureRecognizers.Add(CreateProductTapGesture("Item2.ProductId"));
            pairLayout.Children.Add(CreateProductItemView("Item1", "Item1IsVisible"));
            pairLayout.Children.Add(CreateProductItemView("Item2", "Item2IsVisible"));

            return pairLayout;
        }

        private TapGestureRecognizer CreateProductTapGesture(string productIdPath)
        {
            var tap = new TapGestureRecognizer();
            // The command is bound through the named element's BindingContext, because the row's
            // own context is the product pair, which does not hold the command.
            tap.SetBinding(TapGestureRecognizer.CommandProperty,
                new Binding("BindingContext.ProductSelectedCommand", source: this.FindByName<object>("OrderCategory")));
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, productIdPath);
            return tap;
        }

        private View CreateProductItemView(string item, string isVisiblePath)
        {
            var itemLayout = new StackLayout
            {
                Spacing = 0,
                Padding = new Thickness(0)
            };
            // Visibility and width come from the pair context, so the same column layout can be
            // hidden or sized per row.
            itemLayout.SetBinding(VisualElement.IsVisibleProperty, isVisiblePath);
            itemLayout.SetBinding(VisualElement.WidthRequestProperty, "ItemDisplayWidth");
            itemLayout.GestureRecognizers.Add(CreateProductTapGesture(item + ".ProductId"));

            // The image is sized separately from its bound ImageWidth and ImageHeight, and this
            // fixed 128 by 96 frame clips it.
            var imageFrame = new StackLayout
            {
                WidthRequest = 128,
                HeightRequest = 96,
                Padding = new Thickness(0),
                IsClippedToBounds = true
            };

            var image = new CachedImage { Aspect = Aspect.AspectFit };
            image.SetBinding(CachedImage.SourceProperty, item + ".ImageUri");
            image.SetBinding(CachedImage.LoadingPlaceholderProperty, item + ".PlaceholderImageResource");
            // The same placeholder resource is shown while loading and on error.
            image.SetBinding(CachedImage.ErrorPlaceholderProperty, item + ".PlaceholderImageResource");
            image.SetBinding(VisualElement.WidthRequestProperty, item + ".ImageWidth");
            image.SetBinding(VisualElement.HeightRequestProperty, item + ".ImageHeight");
            image.HorizontalOptions = LayoutOptions.Center;
            // Input-transparent, so taps on the image reach the column's recognizer.
            image.InputTransparent = true;

            imageFrame.Children.Add(image);
            itemLayout.Children.Add(imageFrame);

            itemLayout.Children.Add(CreateProductLabel(item + ".Name", "Grey90", "XSHeading5", 8));
            itemLayout.Children.Add(CreateProductLabel(item + ".LowestPriceAndEnergy", "Grey60", "Support2", 4));

            return itemLayout;
        }

        private Simplicity.UI.XF.Label CreateProductLabel(string textPath, string colorKey, string styleKey, double topMargin)
        {
            var label = new Simplicity.UI.XF.Label();
            label.SetBinding(Simplicity.UI.XF.Label.TextProperty, textPath);
            label.HorizontalTextAlignment = TextAlignment.Center;
            // The casts require these resource keys to resolve to a Color and a Style.
            label.TextColor = (Color)FindResource(colorKey);
            label.Style = (Style)FindResource(styleKey);
            label.Margin = new Thickness(0, topMargin, 0, 0);
            label.InputTransparent = true;
            return label;
        }
    }
}
