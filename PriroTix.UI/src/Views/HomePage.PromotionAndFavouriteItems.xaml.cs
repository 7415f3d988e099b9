/*
 * Builds the two item views that HomePage shows for promotions and favourites, plus a helper that
 * looks up resources. Each factory sets up bindings only and assigns no data, so every value comes
 * from whatever object later becomes the view's BindingContext. A promotion is a bound image
 * inside a rounded MaterialFrame, wrapped in a plain outer Frame. A favourite is a
 * ReorderFavouriteCard whose look comes from a resource-defined template.
 */
using FFImageLoading.Forms;
using Simplicity.UI.XF;
using PriroTix.UI.Controls;
using Xamarin.Forms;
using Frame = Simplicity.UI.XF.Frame;

namespace PriroTix.UI.Views
{
    public partial class HomePage : BasePage
    {
        View CreatePromotionItem()
        {
            var image = new CachedImage();
            image.SetBinding(CachedImage.SourceProperty, "ImageUrl");
            image.SetBinding(CachedImage.LoadingPlaceholderProperty, "PlaceholderImageResource");
            // The same placeholder serves for loading and for errors, so a failed download looks
            // the same as one still in progress.
            image.SetBinding(CachedImage.ErrorPlaceholderProperty, "PlaceholderImageResource");
            image.Aspect = Aspect.AspectFill;
            image.HorizontalOptions = LayoutOptions.FillAndExpand;
            image.SetBinding(VisualElement.WidthRequestProperty, "CardSize.Width");
            image.SetBinding(VisualElement.HeightRequestProperty, "CardSize.Height");

            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, "PromotionItemTappedCommand");
            // The "." path passes the bound item itself, so the command gets the promotion that
            // was tapped.
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            image.GestureRecognizers.Add(tap);

            var materialFrame = new MaterialFrame();
            materialFrame.SetBinding(View.MarginProperty, "CarouselItemMargin");
            materialFrame.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(0));
            materialFrame.SetValue(Frame.CornerRadiusProperty, 12f);
            // Clipping makes the image corners follow the 12-unit radius instead of drawing square
            // over them.
            materialFrame.SetValue(Xamarin.Forms.Layout.IsClippedToBoundsProperty, true);
            materialFrame.SetValue(ContentView.ContentProperty, image);

            // The outer frame has no shadow, padding or fill, so its only visible effect is 16
            // units of space below each promotion.
            var frame = new Frame
            {
                HasShadow = false,
                Margin = new Thickness(0, 0, 0, 16),
                BackgroundColor = Color.Transparent,
                Padding = new Thickness(0),
                Content = materialFrame
            };
            return frame;
        }

        View CreateFavouriteItem()
        {
            var card = new ReorderFavouriteCard();
            card.SetBinding(BaseCropCard.ItemIdProperty, "ItemId");
            card.SetBinding(BaseCropCard.ImageUrlProperty, "ImageUrl");
            card.SetBinding(BaseCropCard.PlaceholderImageResourceProperty, "PlaceholderImageResource");
            card.SetBinding(BaseCropCard.CardColorProperty, "BackgroundColor");
            card.SetBinding(BaseCropCard.CardShadowColorProperty, "ShadowColor");
            card.SetBinding(ReorderFavouriteCard.FavouriteNameProperty, "Name");
            card.SetBinding(ReorderFavouriteCard.FavouriteNameColorProperty, "NameColor");
            card.SetBinding(ReorderFavouriteCard.DescriptionProperty, "Description");
            card.SetBinding(ReorderFavouriteCard.DescriptionColorProperty, "DescriptionColor");
            card.SetBinding(BaseCropCard.ProductCategoryTypeProperty, "ProductCategoryType");
            card.SetBinding(BaseCropCard.ProductBuildTypeProperty, "ProductBuildType");
            // The cast throws InvalidCastException if the resource under this key is not a
            // ControlTemplate.
            card.ControlTemplate = (ControlTemplate)FindStaticResource("ReorderFavouriteCardTemplate");
            card.SetBinding(ReorderFavouriteCard.IsItemNotAvailableProperty, "IsItemNotAvailable");
            card.SetBinding(ReorderFavouriteCard.FavouriteItemProperty, ".");
            card.SetBinding(View.MarginProperty, "CarouselItemMargin");
            return card;
        }

        object FindStaticResource(string key)
        {
            // The page's own dictionary takes precedence over the application dictionary, and the
            // null check skips it when the page has none.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}
