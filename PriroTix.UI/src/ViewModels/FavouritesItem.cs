/*
 * Extends the favourites model with display data for a favourite tile. It holds the raw lowest
 * price and energy, plus formatted strings computed from them on every read, along with colours,
 * category and build type, the option list and availability flags. These auto-properties raise no
 * change notifications, so a bound view sees new values only when it re-reads them or receives a
 * new item.
 */
using System.Collections.Generic;

using PriroTix.AppResources;
using PriroTix.UI.Helpers;
using Peltebex.Order.Models;
using Peltebex.NornenorSettings.Models;
using Xamarin.Forms;

using PeltebexOrderModels = Peltebex.Order.Models;

namespace PriroTix.UI.ViewModels
{
    public class FavouritesItem : FavouritesModel
    {
        public decimal LowestPrice { get; set; }

        public string FormattedLowestPrice
        {
            get
            {
                return LowestPrice.ToString(Format.FormatString_Gift_Currency);
            }
        }

        public decimal LowestEnergy { get; set; }

        public string FormattedLowestEnergy
        {
            get
            {
                return LowestEnergy.ToString(Format.Energy_FormatString);
            }
        }

        public string EnergySymbol
        {
            get
            {
                return NutritionHelper.GetEnergySymbol();
            }
        }

        public string PlaceholderImageResource { get; set; }

        public Color BackgroundColor { get; set; }

        public Color ShadowColor { get; set; }

        public Color NameColor { get; set; }

        public Color DescriptionColor { get; set; }

        public CategoryTypes ProductCategoryType { get; set; }

        public BuildType ProductBuildType { get; set; }

        public string SubTitle { get; set; }

        public string ItemId { get; set; }

        public string OptionId { get; set; }

        public List<FavoriteItemOption> Options { get; set; }

        public bool IsAvailable { get; set; }

        /// <summary>
        /// The three not-available flags are plain settable values with no link to IsAvailable, so
        /// each one has to be set when the item is filled.
        /// </summary>
        public bool IsItemNotAvailable { get; set; }

        public bool IsItemPriceNotAvailable { get; set; }

        public bool IsItemEnergyNotAvailable { get; set; }
    }
}
