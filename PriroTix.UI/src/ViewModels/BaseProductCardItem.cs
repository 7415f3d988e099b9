/*
 * Backs a product card with a quantity stepper. The Increase and Decrease commands step Quantity,
 * and its setter clamps the value between zero and a maximum taken from app settings, then
 * re-raises the stepper enable flags. Price and energy are stored as decimals and also exposed as
 * formatted strings; each setter raises both the raw and the formatted name. The add-or-update
 * button label is worked out on read by searching the shared ApplicationModel cart for the same
 * product, build and option, and it refreshes only when UpdateButton is called.
 */
using System.Collections.Generic;
using System.Windows.Input;

using PriroTix.AppResources;
using PriroTix.UI.Helpers;
using PriroTix.UI.Models;
using Peltebex.Order.Models;
using Peltebex.NornenorSettings.Models;
using Xamarin.Forms;

namespace PriroTix.UI.ViewModels
{
    public class BaseProductCardItem : ExtendedBindableObject
    {
        private int m_Quantity;
        private decimal m_PriceValue;
        private decimal m_LowestEnergyValue;
        /// <summary>
        /// Lower bound for Quantity; RemoveButtonIsEnabled turns false once Quantity reaches it.
        /// </summary>
        private int m_MinimumQuantity = 0;
        /// <summary>
        /// Upper bound, read from app settings when the item is constructed; Quantity is clamped to
        /// it, and AddButtonIsEnabled turns false when Quantity reaches it.
        /// </summary>
        private int m_MaximumQuantity = Core.Config.AppSettings.MaximumOrderQuantityForCateringAndSides;
        private string m_OptionId;

        public ICommand IncreaseCommand
        {
            get { return new Command(Increase); }
        }

        public ICommand DecreaseCommand
        {
            get { return new Command(Decrease); }
        }

        public string ImageUri { get; set; }

        public string PlaceholderImageResource { get; set; }

        public string ProductName { get; set; }
        
        public string ProductDisplayName { get; set; }

        public string ProductDescription { get; set; }

        public bool HasDescription
        {
            get
            {
                return !string.IsNullOrEmpty(ProductDescription);
            }
        }

        public string LowestPrice
        {
            get
            {
                return LowestPriceValue.ToString(Format.FormatString_Gift_Currency);
            }
        }

        public decimal LowestPriceValue
        {
            get { return m_PriceValue; }
            set
            {
                // Raises both names because LowestPrice has no backing field and is formatted from
                // this value on every read; LowestEnergyValue below pairs with LowestEnergy in the
                // same way.
                m_PriceValue = value;
                OnPropertyChanged(nameof(LowestPriceValue));
                OnPropertyChanged(nameof(LowestPrice));
            }
        }

        public string LowestEnergy
        {
            get
            {
                return LowestEnergyValue.ToString(Format.Energy_FormatString);
            }
        }

        public decimal LowestEnergyValue
        {
            get { return m_LowestEnergyValue; }
            set
            {
                m_LowestEnergyValue = value;
                OnPropertyChanged(nameof(LowestEnergyValue));
                OnPropertyChanged(nameof(LowestEnergy));
            }
        }

        public string EnergySymbol
        {
            get
            {
                return NutritionHelper.GetEnergySymbol();
            }
        }

        public string ProductId { get; set; }

        public string BuildId { get; set; }

        public string BuildTypeId { get; set; }

        public int Quantity
        {
            get
            {
                return m_Quantity;
            }
            set
            {
                // Out-of-range values are clamped, not rejected: with a maximum of 10, setting 11
                // stores 10 and setting -1 stores 0. Notifications are raised even when clamping
                // leaves the value unchanged.
                m_Quantity = value;

                if (m_Quantity < m_MinimumQuantity)
                    m_Quantity = m_MinimumQuantity;

                if (m_Quantity > m_MaximumQuantity)
                    m_Quantity = m_MaximumQuantity;

                // The two enable flags are derived from Quantity, so they are raised here;
                // ButtonText is not raised here and needs UpdateButton.
                OnPropertyChanged(nameof(Quantity));
                OnPropertyChanged(nameof(RemoveButtonIsEnabled));
                OnPropertyChanged(nameof(AddButtonIsEnabled));
            }
        }

        public string OptionId
        {
            get
            {
                return m_OptionId;
            }
            set
            {
                m_OptionId = value;
                OnPropertyChanged(nameof(OptionId));
            }
        }

        public int OptionSortOrder { get; set; }

        public List<MenuOption> Options { get; set; }

        public bool RemoveButtonIsEnabled
        {
            get
            {
                return Quantity > m_MinimumQuantity;
            }
        }

        public bool AddButtonIsEnabled
        {
            get
            {
                return Quantity < m_MaximumQuantity;
            }
        }

        void Increase(object obj)
        {
            // At the maximum this asks for one above it, and the setter clamps it straight back,
            // so Quantity stays at the maximum.
            Quantity++;
        }

        void Decrease(object obj)
        {
            Quantity--;
        }

        public string ButtonText
        {
            get
            {
                return GetButtonText();
            }
        }

        private string GetButtonText()
        {
            // A Quantity of 0 always yields AddToOrder; otherwise the label becomes UpdateOrder
            // only when the cart already holds a matching line.
            var buttonText = CategoriesPage.AddToOrder;

            if (Quantity > 0)
            {
                var cart = ApplicationModel.Instance.Cart;
                if (cart != null && cart.HasItems())
                {
                    // Matches on MasterProductId and BuildId. The option must also match, unless
                    // this card has no OptionId, in which case any cart option counts. A null
                    // CartItems makes the result null, which the check below treats as no match.
                    var proudctExists = cart.CartItems?.Exists(x => ((x.MasterProductId == ProductId) && (x.BuildId == BuildId) && string.IsNullOrEmpty(OptionId))
                        || ((x.MasterProductId == ProductId) && (x.BuildId == BuildId) && (x.OptionId == OptionId)));
                    if (proudctExists ?? false)
                    {
                        buttonText = CategoriesPage.UpdateOrder;
                    }
                }
            }

            return buttonText;
        }

        /// <summary>
        /// Call after Quantity or the cart changes so that the bound button re-reads ButtonText.
        /// </summary>
        public void UpdateButton()
        {
            OnPropertyChanged(nameof(ButtonText));
        }
    }
}
