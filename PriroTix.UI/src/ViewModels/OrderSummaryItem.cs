/*
 * Extends a base order line with a quantity label, such as "x2" for a quantity of 2, and a
 * favourite flag that notifies bindings when set.
 */
namespace PriroTix.UI.ViewModels
{
    /// <summary>
    /// One line of the order confirmation summary.
    /// </summary>
    public class OrderSummaryItem : BaseOrderItem
    {
        private bool m_IsFavourite;

        public string FormattedQuantity => string.Format("x{0}", Quantity);

        public bool IsFavourite
        {
            get => m_IsFavourite;
            set
            {
                m_IsFavourite = value;
                OnPropertyChanged(nameof(IsFavourite));
            }
        }
    }
}
