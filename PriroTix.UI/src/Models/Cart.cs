using System.Collections.Generic;
using System.Linq;

using Peltebex.Order.Models;
using PriroTix.UI.Core;

namespace PriroTix.UI.Models
{
    public class Cart : ExtendedBindableObject
    {
        public Cart()
        {
        }

        #region properties

        /// <summary>
        /// Pickup date.
        /// </summary>
        public PickupDateModel? PickupDate { get; set; }

        /// <summary>
        /// Pickup time.
        /// </summary>
        public PickupTimeModel? PickupTime { get; set; }

        /// <summary>
        /// Set the discount item.
        /// </summary>
        public Voucher? DiscountItem { get; set; }

        /// <summary>
        /// Getter for cart items.
        /// </summary>
        public List<CartItem> CartItems
        {
            get
            {
                return this.m_CartItems;
            }
            set
            {
                this.m_CartItems = value;
            }
        }

        /// <summary>
        /// Getter for cart items.
        /// </summary>
        public decimal EnergyTotal
        {
            get
            {
                // Main items are multiplied by quantity, with a null quantity counting as one. Additional items are
                // multiplied by quantity, with a null quantity counting as zero.
                var energyTotalItems = this.CartItems?.Where(x => x.IsAditionalItem == false)?.Sum(x => x.Energy * (x.Quantity ?? 1));
                var energyTotalAdditionalItems = this.CartItems?.Where(x => x.IsAditionalItem == true)?.Sum(x => x.Energy * (x.Quantity ?? 0));
                return energyTotalItems.GetValueOrDefault() + energyTotalAdditionalItems.GetValueOrDefault();
            }
        }

        /// <summary>
        /// Display text for total Energy.
        /// </summary>
        public string EnergyTotalText
        {
            get
            {
                var total = "0 kJ";
                // An empty cart always shows 0 kJ.
                if (this.CartItems?.Count > 0)
                    total = $"{this.EnergyTotal} kJ";
                return total;
            }
        }

        /// <summary>
        /// Getter for cart items.
        /// </summary>
        private List<CartItem> m_CartItems = new List<CartItem>();

        /// <summary>
        /// Payment mode.
        /// </summary>
        public PaymentMode? PaymentMode { get; set; }

        /// <summary>
        /// Special instruction.
        /// </summary>
        public string? SpecialInstruction { get; set; }

        /// <summary>
        /// Delivery instruction.
        /// </summary>
        public string? DeliveryInstructions { get; set; }

        /// <summary>
        /// Order Id.
        /// </summary>
        public string? OrderId { get; set; }

        /// <summary>
        /// Order RSN.
        /// </summary>
        public string? OrderRSN { get; set; }

        /// <summary>
        /// Discount amount.
        /// </summary>
        public decimal Discount { get; set; }

        /// <summary>
        /// Order total.
        /// </summary>
        private decimal m_OrderTotal;
        public decimal OrderTotal
        {
            get
            {
                return this.m_OrderTotal;
            }
            set
            {
                this.m_OrderTotal = value;
                // OrderTotalText depends on this value, so both notifications are raised. Other
                // setters raise no change events.
                this.OnPropertyChanged(nameof(OrderTotal));
                this.OnPropertyChanged(nameof(OrderTotalText));
            }
        }

        /// <summary>
        /// Display text for Summary.
        /// </summary>
        public string OrderTotalText
        {
            get
            {
                var total = "$0.00";
                // An empty cart shows $0.00 even if OrderTotal holds a value.
                if (this.CartItems?.Count > 0)
                    total = $"${this.OrderTotal:#,##0.00}";
                return total;
            }
        }

        /// <summary>
        /// Sub total.
        /// </summary>
        public decimal SubTotal { get; set; }

        private Peltebex.Order.Models.CustomerDetails? m_CustomerDetails = null;

        /// <summary>
        /// Provides information about the user currently being served.
        /// </summary>
        public Peltebex.Order.Models.CustomerDetails? CustomerDetails 
        {
            get 
            {
                // For pickup orders, reading this property removes the delivery address from the
                // stored details themselves, not only from the returned value.
                if (ApplicationModel.Instance.IsPickup == true)
                {
                    /* remove address details once customer is picking up */
                    if (this.m_CustomerDetails?.Delivery != null)
                    {
                        this.m_CustomerDetails.Delivery = null;
                    }
                }

                return this.m_CustomerDetails;
            }
            set
            {
                this.m_CustomerDetails = value;
            }
        }

        /// <summary>
        /// The Fullfillment sub category of the order.
        /// </summary>
        public OrderFulfilmentMethod FulfilmentMethod { get; set; }

        #endregion properties

        #region public methods

        /// <summary>
        /// Check if the cart has items.
        /// </summary>
        /// <returns>True if the cart has items.</returns>
        public bool HasItems()
        {
            // A cart holding only a voucher still counts as having items.
            return (this.CartItems.Count > 0) || this.DiscountItem != null;
        }

        /// <summary>
        /// Clear the cart.
        /// </summary>
        public void Clear()
        {
            this.IsOrderValidated = false;

            this.m_OrderTotal = 0;

            this.PickupDate = null;
            this.PickupTime = null;
            this.DiscountItem = null;
            this.PaymentMode = null;
            this.SpecialInstruction = null;
            this.OrderId = null;
            this.OrderRSN = null;
            this.Discount = 0;
            this.OrderTotal = 0;
            this.SubTotal = 0;
            this.TotalTax = 0;
            this.DeliveryFee = 0;
            this.OrderType = null;
            this.IsOnline = null;
            this.IsCatering = null;
            this.NumberOfItems = 0;
            this.NumberOfPlatters = 0;
            this.CustomerDetails = null;
            // Zero is the default value of the enum.
            this.FulfilmentMethod = 0;

            // A new list is assigned rather than clearing the old one, so a reference taken
            // earlier from CartItems keeps the old items.
            this.m_CartItems = new List<CartItem>();

            this.DeliveryInstructions = null;
        }

        #endregion public methods

        #region additional properties

        /// <summary>
        /// The type of order. Delivery, pickup, dinein.
        /// </summary>
        public Peltebex.Order.Models.OrderCategory? OrderType { get; set; }

        /// <summary>
        /// Was the order validated against the API.
        /// </summary>
        public bool IsOrderValidated { get; set; }

        /// <summary>
        /// Is the order online.
        /// </summary>
        public bool? IsOnline { get; set; }

        /// <summary>
        /// Is the order catering.
        /// </summary>
        public bool? IsCatering { get; set; }

        /// <summary>
        /// The number of platters.
        /// </summary>
        public int NumberOfPlatters { get; set; }

        /// <summary>
        /// The item count.
        /// </summary>
        public int NumberOfItems { get; set; }

        public decimal TotalTax { get; set; }

        public decimal DeliveryFee { get; set; }

        #endregion
    }
}
