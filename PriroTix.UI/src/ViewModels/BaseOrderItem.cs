/*
 * Holds one order line as a bindable view-model: build data, options, price, energy, quantity and
 * combo contents. Each setter raises change notifications for its own property and for the
 * computed properties that read it, so bound views re-read values such as FormattedPrice or
 * ComboDisplayItems. The computed properties are evaluated on every read rather than stored.
 * PromotionType and the combo display lines are both derived from the same Combo object, and
 * ComboDescription wraps each display line as bindable text.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PriroTix.UI.Helpers;
using PriroTix.UI.Models;
using Peltebex.Order.Models;
using Peltebex.NornenorSettings.Models;
using Xamarin.Forms;
using MenuComboType = Peltebex.Order.Models.MenuComboType;

namespace PriroTix.UI.ViewModels
{
    /// <summary>
    /// One line of combo text; GetCombosText creates one of these per combo item.
    /// </summary>
    public class ComboDescription : ExtendedBindableObject
    {
        private string m_Description;
        public string Description 
        {
            get => m_Description;
            set
            {
                m_Description = value;
                OnPropertyChanged(nameof(Description));
            }
        }
    }

    public class BaseOrderItem : ExtendedBindableObject
    {
        #region Fields

        private string m_BuildId;
        private BuildType m_BuildType;
        private string m_Ingredients;
        private List<OrderOption> m_Options;
        private decimal m_Price;
        private decimal m_Energy;
        private int m_Quantity;
        private OrderItemCombo m_Combo;
        #endregion

        #region Properties

        public string Name { get; set; }
        /// <summary>
        /// A null Combo passes a null promotion id to MenuHelper along with BuildType and Name.
        /// </summary>
        public string NameAndSize => MenuHelper.GetNameAndSize(this.BuildType, this.Name, this.Combo?.PromotionTypeId);
        public BuildType BuildType
        {
            get => m_BuildType;
            set
            {
                m_BuildType = value;
                this.OnPropertyChanged(nameof(this.BuildType));
                this.OnPropertyChanged(nameof(this.NameAndSize));
            }
        }

        public string BuildId
        {
            get => m_BuildId;
            set
            {
                m_BuildId = value;
                this.OnPropertyChanged(nameof(this.BuildId));
            }
        }

        public string Ingredients
        {
            get => m_Ingredients;
            set
            {
                m_Ingredients = value;
                this.OnPropertyChanged(nameof(this.Ingredients));
            }
        }

        public List<OrderOption> Options
        {
            get => m_Options;
            set
            {
                m_Options = value;
                this.OnPropertyChanged(nameof(this.Options));
                this.OnPropertyChanged(nameof(this.CanCustomise));
            }
        }

        /// <summary>
        /// A null Options list makes the comparison null, which counts as false; for example, two
        /// options on a BuildType.Combo item still give false.
        /// </summary>
        public bool CanCustomise => this.Options?.Count > 0 && this.BuildType != BuildType.Combo;
        
        public decimal Price
        {
            get => m_Price;
            set
            {
                m_Price = value;
                this.OnPropertyChanged(nameof(this.Price));
                this.OnPropertyChanged(nameof(this.FormattedPrice));
            }
        }

        public string FormattedPrice => FormatHelper.FormatGiftValueWithSymbol(this.Price);

        public decimal Energy
        {
            get => m_Energy;
            set
            {
                m_Energy = value;
                this.OnPropertyChanged(nameof(this.Energy));
                this.OnPropertyChanged(nameof(this.FormattedEnergy));
            }
        }

        public string FormattedEnergy => FormatHelper.FormatEnergyWithSymbol(this.Energy);

        public int Quantity
        {
            get => m_Quantity;
            set
            {
                m_Quantity = value;
                this.OnPropertyChanged(nameof(this.Quantity));
                // Quantity also raises Price and FormattedPrice so that views bound to the price
                // text refresh when the count changes, even though Price itself is not
                // recalculated here.
                this.OnPropertyChanged(nameof(this.Price));
                this.OnPropertyChanged(nameof(this.FormattedPrice));
            }
        }

        /// <summary>
        /// Returns None when there is no combo, when PromotionTypeId is not an integer (for example
        /// "abc"), or when the integer is not a defined MenuComboType member; only a defined
        /// integer is cast.
        /// </summary>
        public MenuComboType PromotionType
        {
            get
            {
                var returnResult = MenuComboType.None;
                if (m_Combo != null)
                {
                    if (int.TryParse(m_Combo.PromotionTypeId, out var numResult))
                    {
                        if (Enum.IsDefined(typeof(MenuComboType), numResult))
                        {
                            returnResult = (MenuComboType)numResult;
                        }
                    }
                }
                return returnResult;
            }
        }
        public bool AllowFavourite { get; set; } = true;

        public OrderItemCombo Combo
        {
            get => m_Combo;
            set
            {
                m_Combo = value;
                this.OnPropertyChanged(nameof(this.Combo));
                // ComboDisplayItems is computed, so raising its change is what makes views rebuild
                // the combo lines after a new combo is assigned.
                this.OnPropertyChanged(nameof(this.ComboDisplayItems));
            }
        }
        /// <summary>
        /// Each read builds a new collection, so callers should not expect the same instance or
        /// keep references to it across reads.
        /// </summary>
        public ObservableCollection<ComboDescription> ComboDisplayItems => GetCombosText();

        private ObservableCollection<ComboDescription> GetCombosText()
        {
            ObservableCollection<ComboDescription> returnResult = new ObservableCollection<ComboDescription>();
            // A null Combo, null Items or an empty Items list all yield an empty collection rather
            // than null.
            if (Combo?.Items?.Count > 0)
            {
                foreach (var comboItem in Combo.Items)
                {
                    // For example, a quantity of 2 for "Cola" gives "2 x Cola", while a quantity
                    // of 1 gives just "Cola".
                    var prefix = comboItem.Quantity > 1 ? $"{comboItem.Quantity} x " : string.Empty;
                    // Combo parts show the name of their first option instead of the product name;
                    // an empty option list falls back to the product name.
                    var item = comboItem.BuildType == BuildType.Combo ? comboItem.Options?.FirstOrDefault()?.OptionName ?? comboItem.ProductName : comboItem.ProductName;
                    var result = $"{prefix}{item}";
                    returnResult.Add(new ComboDescription()
                    {
                        Description = result
                    });
                }
            }

            return returnResult;
        }

        /// <summary>
        /// Rebuilds the combo lines only to test whether any exist.
        /// </summary>
        public bool HasComboDisplayItems => ComboDisplayItems?.Any() == true;

        /// <summary>
        /// True only when AllowFavourite is set and no combo lines exist; for example, a combo with
        /// one item makes this false.
        /// </summary>
        public bool CanFavourite => this.AllowFavourite ? (ComboDisplayItems?.Any() != true) : false;

        #endregion
    }
}
