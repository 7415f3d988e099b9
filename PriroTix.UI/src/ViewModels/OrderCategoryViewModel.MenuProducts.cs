/*
 * Rebuilds the category page's bound collections from an array of menu lookups. The IsCatering,
 * IsSides and IsNonBuildableCategory flags are checked in that order for every product. Each
 * product then becomes a catering card, one or more side entries, a non-buildable entry, or a
 * standard product tile laid out two per row. Catering, side and non-buildable entries copy their
 * quantity from the cart by master product id. After the loop, sides are sorted and grouped under
 * headers, and non-buildable entries are sorted before being assigned to their bound properties.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PriroTix.AppResources;
using PriroTix.UI.Helpers;
using Peltebex.Order.Models;
using Peltebex.NornenorSettings.Models;
using Xamarin.Forms;

namespace PriroTix.UI.ViewModels
{
    public partial class OrderCategoryViewModel : BaseOrderViewModel
    {
        #region methods

        /// <summary>
        /// The cart may be null, which leaves every quantity at 0. settingsCategories is searched
        /// by the id of each product's first category, and categorySettings is the fallback when no
        /// id matches. menu is used only to price individual cookie options.
        /// </summary>
        public void UpdateMenuProducts(MenuProductCategoryLookup[] menuProducts, Models.Cart cart, List<CategorySettings> settingsCategories, CategorySettings categorySettings, Helpers.LocationMenuCache menu)
        {
            // These four collections are replaced with new instances, so entries from an earlier
            // call never carry over.
            Products = new ObservableCollection<ProductItem>();
            ProductPairs = new ObservableCollection<ProductItemPair>();
            Catering = new ObservableCollection<CateringItem>();
            Sides = new ObservableCollection<NonBuildableItem>();
            // NonBuildableItems and GroupedSides are emptied in place and replaced only in their
            // own mode further down. In every other mode they stay empty.
            NonBuildableItems.Clear();
            ObservableCollection<NonBuildableItem> nonBuildableItems = new ObservableCollection<NonBuildableItem>();
            GroupedSides.Clear();
            ObservableCollection<SideGroup> groupedSides = new ObservableCollection<SideGroup>();
            // Holds the first tile of a row whose second tile has not been seen yet. It is null
            // whenever the last row is complete.
            ProductItem tempItem = null;
            foreach (var item in menuProducts)
            {
                var product = item.Product;
                // The product's minimum price and the energy of its minimum nutrition are the
                // "from" values shown on every entry except individual cookie options.
                var priceValue = product.MinimumPrice;
                var energyValue = product.MinimumNutrition.GetEnergyValue();
                string placeholder = null;
                string imageUri = null;
                // The flags are tested in sequence, so when more than one is true, catering takes
                // precedence over sides, and sides over non-buildable.
                if (this.IsCatering)
                {
                    // Only the first build is considered. A product with no builds falls back to
                    // Box for both its image and its placeholder.
                    var buildType = product.Builds?.FirstOrDefault()?.BuildType;
                    imageUri = GetProductImageUrl(buildType ?? BuildType.Box, item.Product);
                    placeholder = GetImagePlaceholderResource(CategoryTypes.Catering, buildType ?? BuildType.Box);
                    // When GetProductImageUrl returns null, the placeholder resource is also used
                    // as the image, so ImageUri is filled whenever a placeholder exists.
                    Catering.Add(new CateringItem
                    {
                        ImageUri = imageUri ?? placeholder,
                        PlaceholderImageResource = placeholder,
                        ProductName = product.Name,
                        ProductDescription = product.Description,
                        LowestPriceValue = priceValue,
                        LowestEnergyValue = energyValue,
                        ProductId = product.MasterProductId,
                        BuildId = product.Builds?.FirstOrDefault()?.Id,
                        Quantity = cart?.CartItems?.FirstOrDefault(x => x.MasterProductId == product.MasterProductId)?.Quantity ?? 0
                    });
                }
                else if (this.IsSides)
                {
                    var build = product.Builds?.FirstOrDefault();
                    imageUri = GetProductImageUrl(build?.BuildType ?? BuildType.NonBuildable, item.Product);
                    // The category type falls back from the matching setting, to the supplied
                    // categorySettings, and finally to SaltySnacks.
                    var categorySetting = settingsCategories.FirstOrDefault(x => x.Id == product.Categories?.FirstOrDefault()?.Id) ?? categorySettings;
                    CategoryTypes ct = categorySetting?.CategoryType ?? CategoryTypes.SaltySnacks;
                    placeholder = GetImagePlaceholderResource(ct, build?.BuildType ?? BuildType.Snack);

                    // Cookie builds are taken only through the option split below. A cookie build
                    // that fails its test adds no side entry at all, because the plain entry is in
                    // the else branch.
                    if (build?.BuildType == BuildType.Cookie)
                    {
                        // A single required cookie choice among several options is split into one
                        // entry per option. For example, three options with minimum and maximum
                        // both 1 yield up to three entries.
                        if (build?.Options?.Cookies?.Options?.Count() > 1 &&
                            build?.Options?.Cookies?.MinimumQuantity == 1 &&
                            build?.Options?.Cookies?.MaximumQuantity == 1)
                        {
                            var cookieOptions = product.Builds?.FirstOrDefault()?.Options?.Cookies?.Options;
                            if (cookieOptions != null)
                            {
                                foreach (var cookieItem in cookieOptions)
                                {
                                    // Options the menu cannot resolve, or all options when menu is
                                    // null, are skipped rather than shown without a price.
                                    var pricePair = menu?.Menu?.FindOption(cookieItem.Id);
                                    if (pricePair == null)
                                    {
                                        continue;
                                    }
                                    List<MenuOption> cookieOption = new List<MenuOption> { pricePair };
                                    // Each option is priced as the build with only that option
                                    // selected. A null result shows a price of 0.
                                    var priceNutritionCookie = menu?.Menu?.CalculateBuildPriceAndNutrition(build, cookieOption);
                                    var cookieEnergyValue = (priceNutritionCookie?.Nutrition).GetEnergyValue();
                                    var priceValueCookie = priceNutritionCookie?.Price ?? 0m;
                                    // An option-specific image is preferred, and the category
                                    // placeholder is used when none exists.
                                    var cookiePlaceholder = GetProductOptionsImageUrl(BuildType.Cookie, pricePair);

                                    Sides.Add(new NonBuildableItem
                                    {
                                        ImageUri = cookiePlaceholder ?? placeholder,
                                        PlaceholderImageResource = placeholder,
                                        ProductName = product.Name,
                                        ProductDisplayName = pricePair.Name,
                                        ProductDescription = product.Description,
                                        LowestPriceValue = priceValueCookie,
                                        LowestEnergyValue = cookieEnergyValue,
                                        ProductId = product.MasterProductId,
                                        BuildId = product.Builds?.FirstOrDefault()?.Id,
                                        BuildTypeId = build.BuildTypeId,
                                        GroupName = item.Category?.Name,
                                        ItemSortOrder = item.Product?.Categories?.FirstOrDefault()?.SortOrder ?? 0,
                                        OptionSortOrder = pricePair?.SortOrder ?? 0,
                                        GroupOrder = item.Category?.SortOrder ?? 0,
                                        Quantity = cart?.CartItems?.FirstOrDefault(x => x.MasterProductId == product.MasterProductId && x.OptionId == pricePair.Id)?.Quantity ?? 0,
                                        OptionId = pricePair.Id,
                                        Options = cookieOption
                                    });
                                }
                            }
                        }
                    }
                    else
                    {
                        // A non-cookie side gets a single entry priced at the product minimum. Its
                        // OptionSortOrder keeps its default value.
                        Sides.Add(new NonBuildableItem
                        {
                            ImageUri = imageUri ?? placeholder,
                            PlaceholderImageResource = placeholder,
                            ProductName = product.Name,
                            ProductDisplayName = product.Name,
                            ProductDescription = product.Description,
                            LowestPriceValue = priceValue,
                            LowestEnergyValue = energyValue,
                            ProductId = product.MasterProductId,
                            BuildId = product.Builds?.FirstOrDefault()?.Id,
                            GroupName = item.Category?.Name,
                            ItemSortOrder = item.Product?.Categories?.FirstOrDefault()?.SortOrder ?? 0,
                            GroupOrder = item.Category?.SortOrder ?? 0,
                            Quantity = cart?.CartItems?.FirstOrDefault(x => x.MasterProductId == product.MasterProductId)?.Quantity ?? 0
                        });

                    }
                }
                else if (this.IsNonBuildableCategory)
                {
                    // Non-buildable entries are collected in a local list and sorted after the
                    // loop. Their category type falls back to Sandwiches.
                    var build = product.Builds?.FirstOrDefault();
                    imageUri = GetProductImageUrl(build?.BuildType ?? BuildType.NonBuildable, item.Product);
                    var categorySetting = settingsCategories.FirstOrDefault(x => x.Id == product.Categories?.FirstOrDefault()?.Id) ?? categorySettings;
                    CategoryTypes ct = categorySetting?.CategoryType ?? CategoryTypes.Sandwiches;
                    placeholder = GetImagePlaceholderResource(ct, build?.BuildType ?? BuildType.NonBuildable);
                    nonBuildableItems.Add(new NonBuildableItem
                    {
                        ImageUri = imageUri ?? placeholder,
                        PlaceholderImageResource = placeholder,
                        ProductName = product.Name,
                        ProductDisplayName = product.Name,
                        ProductDescription = product.Description,
                        LowestPriceValue = priceValue,
                        LowestEnergyValue = energyValue,
                        ProductId = product.MasterProductId,
                        BuildId = product.Builds?.FirstOrDefault()?.Id,
                        ItemSortOrder = item.Product?.Categories?.FirstOrDefault()?.SortOrder ?? 0,
                        Quantity = cart?.CartItems?.FirstOrDefault(x => x.MasterProductId == product.MasterProductId)?.Quantity ?? 0
                    });
                }
                else
                {
                    // Standard tiles carry a single preformatted price-and-energy string instead
                    // of separate numeric values. Image size depends on the first build.
                    imageUri = GetProductImageUrl(product.Builds?.FirstOrDefault()?.BuildType ?? BuildType.NonBuildable, item.Product);
                    var categorySetting = settingsCategories.FirstOrDefault(x => x.Id == product.Categories?.FirstOrDefault()?.Id) ?? categorySettings;
                    CategoryTypes ct = categorySetting?.CategoryType ?? CategoryTypes.Sandwiches;
                    placeholder = GetImagePlaceholderResource(ct, product.Builds?.FirstOrDefault()?.BuildType ?? BuildType.NonBuildable);
                    var productItem = new ProductItem
                    {
                        ImageUri = imageUri ?? placeholder,
                        ImageWidth = GetItemImageWidth(product.Builds?.FirstOrDefault()),
                        ImageHeight = GetItemImageHeight(product.Builds?.FirstOrDefault()),
                        PlaceholderImageResource = placeholder,
                        Name = product.Name,
                        LowestPriceAndEnergy = string.Format(CategoriesPage.FromPriceAndEnergy_FormatString, priceValue.FormatGiftValueWithSymbol(), energyValue.FormatEnergyWithSymbol()),
                        ProductId = product.MasterProductId,
                        BuildId = product.Builds?.FirstOrDefault()?.Id
                    };
                    // Each tile goes into the flat list and also into a row pair. For five
                    // products, the rows are (1,2) and (3,4), and product 5 is left waiting in
                    // tempItem.
                    Products.Add(productItem);
                    if (tempItem == null)
                    {
                        tempItem = productItem;
                    }
                    else
                    {
                        ProductPairs.Add(new ProductItemPair(tempItem, productItem));
                        tempItem = null;
                    }
                }
            }
            // An odd final product becomes a row with a single tile.
            if (tempItem != null)
            {
                ProductPairs.Add(new ProductItemPair(tempItem));
            }
            // Sorting by GroupOrder, then ItemSortOrder, then OptionSortOrder happens before
            // grouping. Groups are therefore created in GroupOrder sequence, and entries keep that
            // sequence inside each group.
            if (this.IsSides)
            {
                List<SideGroup> groupItems = new List<SideGroup>();
                foreach (var side in Sides.OrderBy(x => x.GroupOrder).ThenBy(x => x.ItemSortOrder).ThenBy(x => x.OptionSortOrder))
                {
                    // Groups are keyed by name alone. Categories with equal names merge into the
                    // first group created, which keeps that group's GroupOrder. Entries with a
                    // null GroupName share one group.
                    if (!groupItems.Any(x => x.GroupName == side.GroupName))
                    {
                        SideGroup itemGroup = new SideGroup
                        {
                            GroupName = side.GroupName,
                            GroupOrder = side.GroupOrder,
                        };
                        itemGroup.Add(side);
                        groupItems.Add(itemGroup);
                    }
                    else
                    {
                        // The Any check just above guarantees a match, so this lookup never
                        // returns null.
                        groupItems.FirstOrDefault(x => x.GroupName == side.GroupName).Add(side);
                    }
                }
                foreach (var item in groupItems)
                {
                    groupedSides.Add(item);
                }
                // GroupedSides is assigned only after every group is filled.
                this.GroupedSides = groupedSides;
            }
            else if (this.IsNonBuildableCategory)
            {
                ObservableCollection<NonBuildableItem> observableNonBuildables = new ObservableCollection<NonBuildableItem>();
                // OrderBy is stable, so entries with equal ItemSortOrder keep the order in which
                // they appeared in menuProducts.
                foreach (var item in nonBuildableItems.OrderBy(x => x.ItemSortOrder))
                {
                    observableNonBuildables.Add(item);
                }
                // The sorted collection replaces NonBuildableItems as a whole. The unsorted local
                // list is not bound to anything.
                NonBuildableItems = observableNonBuildables;
            }
        }
        #endregion
    }
}
