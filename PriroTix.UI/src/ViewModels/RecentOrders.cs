/*
 * Builds the recent-orders list. RecentOrderItem adds quantity, price, energy, combo text and
 * availability to a product item, and RecentOrder groups such items with a total and a collapsible
 * detail view. A collapsed order shows its first two items and a see-details label counting the
 * rest, and toggling ShowDetail re-raises every property derived from it. The reorder button shows
 * while at least one item is available, as recorded through SetAvailability.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

using PriroTix.AppResources;
using PriroTix.UI.Helpers;
using PriroTix.UI.Models;
using Peltebex.Order.Models;
using Peltebex.NornenorSettings.Models;
using Xamarin.Forms;

namespace PriroTix.UI.ViewModels
{
    public class RecentOrderItem : ProductItem
    {
        decimal m_Price;
        decimal m_Energy;
        int m_Quantity;

        public int Quantity
        {
            get
            {
                return m_Quantity;
            }
            set
            {
                m_Quantity = value;
                OnPropertyChanged(nameof(Quantity));
            }
        }

        public string FormattedQuantity
        {
            get
            {
                // Prefixes the number with x, so a Quantity of 3 gives x3.
                return string.Format("x{0}", Quantity);
            }
        }

        public decimal Price
        {
            get { return m_Price; }
            set
            {
                // Also raises FormattedPrice because it is derived from this value; Energy below
                // does the same for FormattedEnergy.
                m_Price = value;
                OnPropertyChanged(nameof(Price));
                OnPropertyChanged(nameof(FormattedPrice));
            }
        }

        public string FormattedPrice
        {
            get
            {
                return FormatHelper.FormatGiftValueWithSymbol(Price);
            }
        }

        public decimal Energy
        {
            get { return m_Energy; }
            set
            {
                m_Energy = value;
                OnPropertyChanged(nameof(Energy));
                OnPropertyChanged(nameof(FormattedEnergy));
            }
        }

        public string FormattedEnergy
        {
            get
            {
                return FormatHelper.FormatEnergyWithSymbol(Energy);
            }
        }

        public CategoryTypes ProductCategoryType { get; set; }

        public Color ProductBackgroundColor { get; set; }

        public Color ProductShadowColor { get; set; }

        public BuildType ProductBuildType { get; set; }

        public string ProductImageUrl { get; set; }

        public string ProductPlaceholderImageResource { get; set; }

        public List<HistoryOrderOption> Options { get; set; }

        public bool IsAvailable { get; set; }

        public bool IsItemNotAvailable { get; set; }

        public bool IsItemPriceNotAvailable { get; set; }

        public bool IsItemEnergyNotAvailable { get; set; }

        /// <summary>
        /// Rebuilt on every read, so each read returns a new collection; nothing in this class
        /// raises a change for it.
        /// </summary>
        public ObservableCollection<string> ComboDisplayItemsCollection
        {
            get
            {
                return GetCombosTextCollection();
            }
        }

        public FormattedString ComboDisplayFormattedText
        {
            get
            {
                return GetCombosFormattedText();
            }
        }

        private FormattedString GetCombosFormattedText()
        {
            var formattedText = new FormattedString();

            // A null Combo, null Items or an empty list yields an empty FormattedString.
            if (Combo?.Items?.Count > 0)
            {
                foreach (var item in Combo.Items)
                {
                    // The count prefix appears only above one: quantity 2 gives "2 x " before the
                    // name, and quantity 1 gives the name alone.
                    var formattedQuantity = (item.Quantity > 1) ? $"{item.Quantity} x " : string.Empty;
                    var text = $"{formattedQuantity}{item.ProductName}";

                    // A newline span goes between entries and never before the first, so two combo
                    // items produce text, newline, text.
                    if (formattedText.Spans.Count > 0)
                    {
                        formattedText.Spans.Add(new Span { Text = System.Environment.NewLine });
                    }
                    formattedText.Spans.Add(new Span { Text = text });
                }
            }

            return formattedText;
        }

        private ObservableCollection<string> GetCombosTextCollection()
        {
            var collection = new ObservableCollection<string>();

            // Same entries and null handling as the formatted text, one string per combo item with
            // no separators.
            if (Combo?.Items?.Count > 0)
            {
                foreach (var item in Combo.Items)
                {
                    var formattedQuantity = (item.Quantity > 1) ? $"{item.Quantity} x " : string.Empty;
                    var text = $"{formattedQuantity}{item.ProductName}";
                    collection.Add(text);
                }
            }

            return collection;
        }

        public void SetAvailability(HistoryOrderItem item, LocationMenuCache menu)
        {
            // A null menu cache passes a null menu on. All three not-available flags take the
            // inverse of the result, so item, price and energy show as unavailable together.
            IsAvailable = item.IsAvailableForOrdering(menu?.Menu);
            IsItemNotAvailable = !IsAvailable;
            IsItemPriceNotAvailable = !IsAvailable;
            IsItemEnergyNotAvailable = !IsAvailable;
        }
    }

    public class RecentOrder : ExtendedBindableObject
    {
        private bool m_ShowDetail;

        public ICommand ToggleShowHideCommand
        {
            get { return new Command(ToggleShowHide); }
        }

        public string OrderDateTime { get; set; }

        public string OrderTotal
        {
            get
            {
                // Formats Total into the localized order-total text on each read; Total's own
                // setter raises nothing, but assigning OrderItems raises this property.
                return string.Format(CategoriesPage.OrderTotal, FormatHelper.FormatGiftValueWithSymbol(Total));
            }
        }

        public decimal Total { get; set; }

        /// <summary>
        /// Starts as an empty collection, so the counts and Take below work before any items are
        /// assigned.
        /// </summary>
        private ObservableCollection<RecentOrderItem> m_OrdetItems = new ObservableCollection<RecentOrderItem>();
        public ObservableCollection<RecentOrderItem> OrderItems
        {
            get
            {
                return m_OrdetItems;
            }
            set
            {
                m_OrdetItems = value;
                OnPropertyChanged(nameof(OrderItems));
                OnPropertyChanged(nameof(OrderTotal));
            }
        }

        public IEnumerable<RecentOrderItem> VisibleOrderItems
        {
            get
            {
                if (ShowDetail)
                {
                    return OrderItems;
                }
                else
                {
                    // A collapsed order shows at most its first two items; ShowHideIsVisible hides
                    // the toggle when there are no more than that.
                    return OrderItems.Take(2);
                }
            }
        }

        public bool ShowReorderButton
        {
            get
            {
                return ShouldShowReorderButton();
            }
        }

        private bool ShouldShowReorderButton()
        {
            // True when any item is available; an order with no items, or with none available,
            // hides the reorder button.
            return OrderItems.Any(x => !x.IsItemNotAvailable);
        }

        public bool ShowDetail
        {
            get
            {
                return m_ShowDetail;
            }
            set
            {
                // Every property derived from ShowDetail is raised here, including the visible
                // item list and the toggle's visibility.
                m_ShowDetail = value;
                OnPropertyChanged(nameof(ShowDetail));
                OnPropertyChanged(nameof(ShowHideText));
                OnPropertyChanged(nameof(ShowHideChevronRotation));
                OnPropertyChanged(nameof(DetailsHeight));
                OnPropertyChanged(nameof(VisibleOrderItems));
                OnPropertyChanged(nameof(ShowHideIsVisible));
            }
        }

        public string ShowHideText
        {
            get
            {
                // When collapsed, the label counts the hidden items: five items give the
                // SeeDetails text followed by (3). With two or fewer items the count would be zero
                // or negative, but ShowHideIsVisible is false in that case.
                return !m_ShowDetail ? string.Format("{0} ({1})", CategoriesPage.SeeDetails, OrderItems.Count - 2) : CategoriesPage.HideDetails;
            }
        }

        public bool ShowHideIsVisible
        {
            get { return OrderItems.Count > 2; }
        }

        public string ShowHideChevronRotation
        {
            get { return !m_ShowDetail ? "90" : "-90"; }
        }

        public int DetailsHeight
        {
            get { return !m_ShowDetail ? 0 : -1; }
        }

        void ToggleShowHide(object obj)
        {
            ShowDetail = !ShowDetail;
        }
    }
}
