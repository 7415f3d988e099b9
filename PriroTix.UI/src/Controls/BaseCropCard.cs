/*
 * Holds the bindable state of a product card whose ControlTemplate draws the cropped image: item
 * id, image URL and placeholder, fill and shadow colours, and the category and build type. There
 * is no logic here; each property only reads and writes its BindableProperty, so bindings, styles
 * and template bindings reach these values through the static fields.
 */
using Peltebex.NornenorSettings.Models;
using Peltebex.Order.Models;
using PriroTix.UI.Helpers;
using Xamarin.Forms;

namespace PriroTix.UI.Controls
{
    /// <summary>
    /// Base of the product cards whose ControlTemplate draws a cropped product image: it holds the
    /// item, the image and its placeholder, the card colours and the product's category and build
    /// type, which pick the image crop.
    /// </summary>
    public class BaseCropCard : ContentView
    {
        #region Bindable Properties

        /// <summary>
        /// ItemId, ImageUrl and PlaceholderImageResource start as null until something is bound or
        /// set.
        /// </summary>
        public static readonly BindableProperty ItemIdProperty = BindableProperty.Create(nameof(ItemId), typeof(string), typeof(BaseCropCard), null);

        public static readonly BindableProperty ImageUrlProperty = BindableProperty.Create(nameof(ImageUrl), typeof(string), typeof(BaseCropCard), null);

        public static readonly BindableProperty PlaceholderImageResourceProperty = BindableProperty.Create(nameof(PlaceholderImageResource), typeof(string), typeof(BaseCropCard), null);

        /// <summary>
        /// A card with no colours bound fills with PeltebexYellow400, and its shadow stays
        /// transparent.
        /// </summary>
        public static readonly BindableProperty CardColorProperty = BindableProperty.Create(nameof(CardColor), typeof(Color), typeof(BaseCropCard), PeltebexColor.PeltebexYellow400);

        public static readonly BindableProperty CardShadowColorProperty = BindableProperty.Create(nameof(CardShadowColor), typeof(Color), typeof(BaseCropCard), Color.Transparent);

        /// <summary>
        /// Both enum properties start at their type's zero value, so a card with no category or
        /// build bound uses that value.
        /// </summary>
        public static readonly BindableProperty ProductCategoryTypeProperty = BindableProperty.Create(nameof(ProductCategoryType), typeof(CategoryTypes), typeof(BaseCropCard), default(CategoryTypes));

        public static readonly BindableProperty ProductBuildTypeProperty = BindableProperty.Create(nameof(ProductBuildType), typeof(BuildType), typeof(BaseCropCard), default(BuildType));

        #endregion

        #region Bindable Properties GET SET

        /// <summary>
        /// Bindings and styles set values through the BindableProperty and skip these wrappers, so
        /// logic added to a setter would not run for bound values.
        /// </summary>
        public string ItemId
        {
            get => (string)GetValue(ItemIdProperty);
            set => SetValue(ItemIdProperty, value);
        }

        public string ImageUrl
        {
            get => (string)GetValue(ImageUrlProperty);
            set => SetValue(ImageUrlProperty, value);
        }

        public string PlaceholderImageResource
        {
            get => (string)GetValue(PlaceholderImageResourceProperty);
            set => SetValue(PlaceholderImageResourceProperty, value);
        }

        /// <summary>
        /// Each cast works because the type given to BindableProperty.Create for that property is
        /// the same as the type cast to.
        /// </summary>
        public Color CardColor
        {
            get => (Color)GetValue(CardColorProperty);
            set => SetValue(CardColorProperty, value);
        }

        public Color CardShadowColor
        {
            get => (Color)GetValue(CardShadowColorProperty);
            set => SetValue(CardShadowColorProperty, value);
        }

        public CategoryTypes ProductCategoryType
        {
            get => (CategoryTypes)GetValue(ProductCategoryTypeProperty);
            set => SetValue(ProductCategoryTypeProperty, value);
        }

        public BuildType ProductBuildType
        {
            get => (BuildType)GetValue(ProductBuildTypeProperty);
            set => SetValue(ProductBuildTypeProperty, value);
        }

        #endregion
    }
}
