using FFImageLoading.Forms;
using PriroTix.UI.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriroTix.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderCategoryPage : BasePage
    {
        private DataTemplate CreateProductItemPairTemplate()
        {
            // The factory runs for each row created, so every row gets its own views and bindings.
            return new DataTemplate(() =>
            {
                var row = new StackLayout { Orientation = StackOrientation.Horizontal };
                row.Children.Add(CreateProductItemView(nameof(ProductItemPair.Item1), nameof(ProductItemPair.Item1IsVisible)));
                row.Children.Add(CreateProductItemView(nameof(ProductItemPair.Item2), nameof(ProductItemPair.Item2IsVisible)));
                return row;
            });
        }

        private static View CreateProductItemView(string itemPath, string isVisiblePath)
        {
            var image = new CachedImage();
            image.SetBinding(CachedImage.SourceProperty, itemPath + "." + nameof(ProductItem.ImageUri));
            image.SetBinding(CachedImage.LoadingPlaceholderProperty, itemPath + "." + nameof(ProductItem.PlaceholderImageResource));
            // The same placeholder resource serves while loading and after a failed load.
            image.SetBinding(CachedImage.ErrorPlaceholderProperty, itemPath + "." + nameof(ProductItem.PlaceholderImageResource));
            image.SetBinding(VisualElement.WidthRequestProperty, itemPath + "." + nameof(ProductItem.ImageWidth));
            image.SetBinding(VisualElement.HeightRequestProperty, itemPath + "." + nameof(ProductItem.ImageHeight));

            var nameLabel = new Label();
            nameLabel.SetBinding(Label.TextProperty, itemPath + "." + nameof(BaseOrderItem.Name));

            var priceLabel = new Label();
            priceLabel.SetBinding(Label.TextProperty, itemPath + "." + nameof(ProductItem.LowestPriceAndEnergy));

            var itemView = new StackLayout();
            itemView.Children.Add(image);
            itemView.Children.Add(nameLabel);
            itemView.Children.Add(priceLabel);
            // The visibility flag is also read from the pair, which lets an entry be hidden when
            // its item slot has nothing to show.
            itemView.SetBinding(VisualElement.IsVisibleProperty, isVisiblePath);
            // Width comes from the pair, not the item, so both entries in a row share one display
            // width.
            itemView.SetBinding(VisualElement.WidthRequestProperty, nameof(ProductItemPair.ItemDisplayWidth));

            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, itemPath + "." + nameof(ProductItem.ProductId));
            itemView.GestureRecognizers.Add(tap);

            return itemView;
        }
    }
}
