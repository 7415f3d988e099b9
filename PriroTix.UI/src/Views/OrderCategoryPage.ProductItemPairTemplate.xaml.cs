/*
 * Builds a list row template that lays out a product pair side by side, handing each slot's item
 * and visibility property names to CreateProductItemView.
 */
using FFImageLoading.Forms;
using PriroTix.UI.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriroTix.UI.Views
{
    public partial class OrderCategoryPage : BasePage
    {
        private DataTemplate CreateProductItemPairTemplate()
        {
            // The factory runs once per created row, so every row gets its own views.
            return new DataTemplate(() =>
            {
                var row = new StackLayout { Orientation = StackOrientation.Horizontal };
                // nameof keeps these names in step with the ProductItemPair properties if they are
                // renamed.
                row.Children.Add(CreateProductItemView(nameof(ProductItemPair.Item1), nameof(ProductItemPair.Item1IsVisible)));
                row.Children.Add(CreateProductItemView(nameof(ProductItemPair.Item2), nameof(ProductItemPair.Item2IsVisible)));
                return row;
            });
        }
    }
}
