/*
 * Defines the order shapes the order history screens work with. CompletedOrder, UpcomingOrder and
 * CancelledOrder carry the same settable order fields, but each one fixes Status and Tag, so the
 * category travels with the type. OrderHistoryItemViewModel picks its constructor by that type and
 * copies the fields into an OrderHistoryDetail. OrderHistoryData exposes Status and Tag as
 * settable, so a single instance can stand for any category. OrderedOption is a separate holder of
 * an option's id and name with two integer order values.
 */
using PriroTix.AppResources;
using PriroTix.UI.Models;
using Peltebex.Order.Models;
using System.Collections.Generic;

namespace PriroTix.UI.ViewModels
{
    /// <summary>
    /// Status is fixed to Completed, and Tag reads the completed-tag text from the OrderHistoryPage
    /// resources on every get. Every other field is a plain auto-property filled in by whoever
    /// creates the object. Passing an instance to OrderHistoryItemViewModel selects the constructor
    /// that sets IsCompleted.
    /// </summary>
    public class CompletedOrder : OrderHistoryDataModel, IOrderHistory
    {
        /// <inheritdocs/>
        public OrderStatusType Status => OrderStatusType.Completed;
        /// <inheritdocs/>
        public string Tag => OrderHistoryPage.Completed_Tag;
        /// <inheritdocs/>
        public string DateTime { get; set; }
        /// <inheritdocs/>
        public string LocationName { get; set; }
        /// <inheritdocs/>
        public string OrderNumber { get; set; }
        /// <inheritdocs/>
        public string OrderTotalPrice { get; set; }
        /// <inheritdocs/>
        public string OrderSubTotalPrice { get; set; }
        /// <inheritdocs/>
        public string CustomerEmailAddress { get; set; }
        /// <inheritdocs/>
        public string OrderRsn { get; set; }
        /// <inheritdocs/>
        public IList<OrderHistoryItem> OrderHistoryItems { get; set; }
        /// <inheritdocs/>
        public bool IsDelivery { get; set; }
        /// <inheritdocs/>
        public string DeliveryAddress { get; set; }
        /// <inheritdocs/>
        public string DeliveryStatus { get; set; }
        /// <inheritdocs/>
        public string DeliveryTrackingUrl { get; set; }
        /// <inheritdocs/>
        public OrderDeliveryMethod DeliveryMethod { get; set; }
        /// <inheritdocs/>
        public bool ShowDeliveryTracking { get; set; }
    }

    /// <summary>
    /// Has the same fields as CompletedOrder, but Status is fixed to Upcoming and Tag uses the
    /// in-progress resource text, so the visible label and the enum name differ. The view model
    /// constructor that takes this type sets IsUpcoming.
    /// </summary>
    public class UpcomingOrder : OrderHistoryDataModel, IOrderHistory
    {
        /// <inheritdocs/>
        public OrderStatusType Status => OrderStatusType.Upcoming;
        /// <inheritdocs/>
        public string Tag => OrderHistoryPage.InProgress_Tag;
        /// <inheritdocs/>
        public string DateTime { get; set; }
        /// <inheritdocs/>
        public string LocationName { get; set; }
        /// <inheritdocs/>
        public string OrderNumber { get; set; }
        /// <inheritdocs/>
        public string OrderTotalPrice { get; set; }
        /// <inheritdocs/>
        public string OrderSubTotalPrice { get; set; }
        /// <inheritdocs/>
        public string CustomerEmailAddress { get; set; }
        /// <inheritdocs/>
        public string OrderRsn { get; set; }
        /// <inheritdocs/>
        public IList<OrderHistoryItem> OrderHistoryItems { get; set; }
        /// <inheritdocs/>
        public bool IsDelivery { get; set; }
        /// <inheritdocs/>
        public string DeliveryAddress { get; set; }
        /// <inheritdocs/>
        public string DeliveryStatus { get; set; }
        /// <inheritdocs/>
        public string DeliveryTrackingUrl { get; set; }
        /// <inheritdocs/>
        public OrderDeliveryMethod DeliveryMethod { get; set; }
        /// <inheritdocs/>
        public bool ShowDeliveryTracking { get; set; }
    }


    /// <summary>
    /// Status is fixed to Cancelled, with the cancelled-tag resource text. Handing an instance to
    /// OrderHistoryItemViewModel sets IsCancelled, which clears the other two status flags.
    /// </summary>
    public class CancelledOrder : OrderHistoryDataModel, IOrderHistory
    {
        /// <inheritdocs/>
        public OrderStatusType Status => OrderStatusType.Cancelled;
        /// <inheritdocs/>
        public string Tag => OrderHistoryPage.Cancelled_Tag;
        /// <inheritdocs/>
        public string DateTime { get; set; }
        /// <inheritdocs/>
        public string LocationName { get; set; }
        /// <inheritdocs/>
        public string OrderNumber { get; set; }
        /// <inheritdocs/>
        public string OrderTotalPrice { get; set; }
        /// <inheritdocs/>
        public string OrderSubTotalPrice { get; set; }
        /// <inheritdocs/>
        public string CustomerEmailAddress { get; set; }
        /// <inheritdocs/>
        public string OrderRsn { get; set; }
        /// <inheritdocs/>
        public IList<OrderHistoryItem> OrderHistoryItems { get; set; }
        /// <inheritdocs/>
        public bool IsDelivery { get; set; }
        /// <inheritdocs/>
        public string DeliveryAddress { get; set; }
        /// <inheritdocs/>
        public string DeliveryStatus { get; set; }
        /// <inheritdocs/>
        public string DeliveryTrackingUrl { get; set; }
        /// <inheritdocs/>
        public OrderDeliveryMethod DeliveryMethod { get; set; }
        /// <inheritdocs/>
        public bool ShowDeliveryTracking { get; set; }
    }

    /// <remarks>
    /// Models for ViewModel used internally.
    /// </remarks>
    public class OrderHistoryData : OrderHistoryDataModel, IOrderHistory
    {
        /// <inheritdocs/>
        public OrderStatusType Status { get; set; }
        /// <inheritdocs/>
        public string Tag { get; set; }
        /// <inheritdocs/>
        public string DateTime { get; set; }
        /// <inheritdocs/>
        public string LocationName { get; set; }
        /// <inheritdocs/>
        public string OrderNumber { get; set; }
        /// <inheritdocs/>
        public string OrderTotalPrice { get; set; }
        /// <inheritdocs/>
        public string OrderSubTotalPrice { get; set; }
        /// <inheritdocs/>
        public string CustomerEmailAddress { get; set; }
        /// <inheritdocs/>
        public string OrderRsn { get; set; }
        /// <inheritdocs/>
        public IList<OrderHistoryItem> OrderHistoryItems { get; set; }
        /// <inheritdocs/>
        public bool IsDelivery { get; set; }
        /// <inheritdocs/>
        public string DeliveryAddress { get; set; }
        /// <inheritdocs/>
        public string DeliveryStatus { get; set; }
        /// <inheritdocs/>
        public string DeliveryTrackingUrl { get; set; }
        /// <inheritdocs/>
        public OrderDeliveryMethod DeliveryMethod { get; set; }
        /// <inheritdocs/>
        public bool ShowDeliveryTracking { get; set; }
    }

    /// <summary>
    /// Pairs an option's Id and Name with two integer order values; the class itself applies no
    /// ordering and accepts any values, including duplicates.
    /// </summary>
    public class OrderedOption
    {
        /// <summary>
        /// Order and ModifierGroupTypeOrder are independent integers; neither is derived from the
        /// other.
        /// </summary>
        public int Order { get; set; }
        public int ModifierGroupTypeOrder { get; set; }
        /// <summary>
        /// Id and Name are plain strings with no checks, so null or empty values are stored as
        /// given.
        /// </summary>
        public string Id { get; set; }
        public string Name { get; set; }
    }
}
