/*
 * Holds one cart product line for binding, adding price, energy, quantity choices and selection
 * state to the base order item. The setters of ItemPrice, ItemEnergy, QuantitySpinnerItems and
 * IsSelected store the value, then raise change notifications every time, even when the value is
 * unchanged. The other properties are plain auto-properties that notify nothing, so bindings to
 * them won't refresh when they change.
 */
using System;
using System.Collections.ObjectModel;

namespace PriroTix.UI.ViewModels
{
    public class CartProductItem : BaseOrderItem
    {
        private decimal m_ItemPrice;
        private decimal m_ItemEnergy;
        private ObservableCollection<int> m_QuantitySpinnerItems;
        private bool m_IsSelected;
        

        public string ProductId { get; set; }
        public decimal ItemPrice
        {
            get => m_ItemPrice;
            set
            {
                m_ItemPrice = value;
                OnPropertyChanged(nameof(ItemPrice));
                // Price and FormattedPrice are named by string, so a price change also refreshes
                // bindings on them; the compiler does not check these strings against real
                // property names.
                OnPropertyChanged("Price");
                OnPropertyChanged("FormattedPrice");
            }
        }

        public decimal ItemEnergy
        {
            get => m_ItemEnergy;
            set
            {
                m_ItemEnergy = value;
                OnPropertyChanged(nameof(ItemEnergy));
            }
        }

        public decimal ItemEnergyUnit { get; set; }
        public Guid CartItemId { get; set; }
                
        public ObservableCollection<int> QuantitySpinnerItems
        {
            get => m_QuantitySpinnerItems;
            set
            {
                m_QuantitySpinnerItems = value;
                OnPropertyChanged(nameof(QuantitySpinnerItems));
            }
        }

        public bool IsSelected
        {
            get => m_IsSelected;
            set
            {
                m_IsSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }

        public bool IsCatering { get; set; }
        public bool IsLoading { get; set; }
    }
}
