/*
 * Holds one line of a past order for display: build text, price, energy and quantity as
 * preformatted strings, its options, and a favourite flag.
 */
using PriroTix.UI.Models;
using Peltebex.Order.Models;
using System.Collections.Generic;

namespace PriroTix.UI.ViewModels
{
    public class OrderHistoryItem : BaseOrderItem
    {
        public string MasterProductId { get; set; }
        public string BuildDescription { get; set; }
        public string BuildPrice { get; set; }
        public string BuildEnergy { get; set; }
        public string Quantity { get; set; }
        public List<HistoryOrderOption> Options { get; set; }

        private bool m_IsFavorite;
        public bool IsFavorite
        {
            get => m_IsFavorite;
            set
            {
                m_IsFavorite = value;
                // Raising the change lets a bound star refresh when AddToFavouriteAsync marks the
                // item.
                OnPropertyChanged(nameof(IsFavorite));
            }
        }
    }
}
