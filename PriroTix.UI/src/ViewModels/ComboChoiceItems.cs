/*
 * Models one selectable choice in a combo, and a group of such choices, for data binding in
 * Xamarin.Forms. ComboChoiceItem holds identifiers, display data and prices, and turns its
 * Upcharge into a signed currency label. Its selection, visibility and colour properties raise
 * change notifications through ExtendedBindableObject, so a bound view redraws when they change.
 * Its other properties are plain auto-properties and do not notify. ComboChoiceItems wraps a
 * collection of choices with a header and two selection-rule flags, and takes its group order from
 * its first choice.
 */
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;

using Peltebex.Order.Models;
using Xamarin.Forms;
using PriroTix.UI.Models;

using FFImageLoading.Forms;
using PriroTix.AppResources;
using System.Linq;

namespace PriroTix.UI.ViewModels
{
	public partial class ComboChoiceItem : ExtendedBindableObject
	{
		/// <summary>
		/// These are the backing fields for the only four properties of ComboChoiceItem that raise
		/// PropertyChanged.
		/// </summary>
		private bool                m_IsSelected;
		private bool                m_IsVisible;
		private Color               m_BorderColor;
		private Color               m_BackgroundColor;

		public string               ChoiceId { get; set; }
		public string               ChoiceGroupId { get; set; }
		public string               ChoiceItemId { get; set; }
		public string				DisplayName { get; set; }
		public string               Description { get; set; }
		public MenuComboModifierGroup	ModifierGroupType { get; set; }
		public string               ImageUrl { get; set; }
		public string				PlaceholderImageResource { get; set; }                
		public decimal?				Price { get; set; }
		public string				PriceLabelExtended => string.IsNullOrEmpty(PriceLabel) ? string.Empty : PriceLabel;
		/// <summary>
		/// The label is built from Upcharge, not Price, so a null Upcharge yields an empty string.
		/// </summary>
		public string               PriceLabel
		{
			get
			{
				string                  priceLabel = string.Empty;

				if (this.Upcharge.HasValue == true)
				{
					// A zero upcharge skips both signed format strings and shows just the currency
					// symbol followed by the formatted amount.
					if (this.Upcharge.Value == decimal.Zero)
					{
						priceLabel = Format.Currency_Symbol + this.Upcharge.Value.ToString(Format.FormatString_Gift_Currency);
					}
					else if (this.Upcharge.Value > decimal.Zero)
					{
						priceLabel = string.Format(Format.PositiveValue_FormatString, Format.Currency_Symbol, this.Upcharge.Value.ToString(Format.FormatString_Gift_Currency));
					}
					else
					{
						// The amount is passed as an absolute value. For an Upcharge of -1.50, the
						// formatted 1.50 is passed, so any minus sign must come from
						// NegativeValue_FormatString.
						priceLabel = string.Format(Format.NegativeValue_FormatString, Format.Currency_Symbol, Math.Abs(this.Upcharge.Value).ToString(Format.FormatString_Gift_Currency));
					}
				}

				return priceLabel;
			}
		}      
		public decimal?             Energy { get; set; }
		public int                  SortOrder { get; set; }
		public decimal?             Upcharge { get; set; }
		public bool                 InStock { get; set; }   
		public Color                BorderColor
		{
			get { return m_BorderColor; }
			set
			{
				m_BorderColor = value;
				OnPropertyChanged("BorderColor");
			}
		}
		public Color                BackgroundColor
		{
			get { return m_BackgroundColor; }
			set
			{
				m_BackgroundColor = value;
				OnPropertyChanged("BackgroundColor");
			}
		}
		public bool                 IsSelected
		{
			get { return m_IsSelected; }
			set
			{
				m_IsSelected = value;
				OnPropertyChanged("IsSelected");
			}
		}
		public bool					IsDummyItem { get; set; }
		public bool					IsDefault { get; set; }
		public bool					IsVisible
		{
			get { return m_IsVisible; }
			set
			{
				m_IsVisible = value;
				OnPropertyChanged("IsVisible");
			}
		}
		public int					ChoiceGroupOrder { get; set; }
        public string               BuildId { get; set; }
    }

	public class ComboChoiceItems : ExtendedBindableObject
	{
		private string                  m_ComboOptionsHeader;
		private bool                    m_ComboOptionsMustBeSelectedOnlyOne;
		private bool                    m_ComboOptionsMustBeSelectedAtLeastOne;

		public string                       ComboOptionsHeader
		{
			get { return m_ComboOptionsHeader; }
			set
			{
				m_ComboOptionsHeader = value;
				OnPropertyChanged("ComboOptionsHeader");
			}
		}
		public bool                         ComboOptionsMustBeSelectedOnlyOne
		{
			get { return m_ComboOptionsMustBeSelectedOnlyOne; }
			set
			{
				m_ComboOptionsMustBeSelectedOnlyOne = value;
				OnPropertyChanged("ComboOptionsMustBeSelectedOnlyOne");
			}
		}
		public bool                         ComboOptionsMustBeSelectedAtLeastOne
		{
			get { return m_ComboOptionsMustBeSelectedAtLeastOne; }
			set
			{
				m_ComboOptionsMustBeSelectedAtLeastOne = value;
				OnPropertyChanged("ComboOptionsMustBeSelectedAtLeastOne");
			}
		}
		/// <summary>
		/// Replacing this collection does not raise PropertyChanged. Adding or removing items
		/// raises only the collection's own change events.
		/// </summary>
		public ObservableCollection<ComboChoiceItem>   ComboOptions { get; set; }
		public int									ChoiceGroupOrder
		{
			// Only the first option's value is read, and later options are not compared. A null or
			// empty collection gives 0.
			get { return ComboOptions?.FirstOrDefault()?.ChoiceGroupOrder ?? 0; }
		}
	}
}
