/*
 * Defines the display shape of one past order: its status and tag, text fields for time, place,
 * number, totals and email, delivery details and tracking, and its line items.
 */
using System;
using System.Collections.Generic;
using Peltebex.Order.Models;

namespace PriroTix.UI.ViewModels
{
    public enum OrderStatusType
    {
        Upcoming,
        Completed,
        Cancelled
    }

    public interface IOrderHistory
    {
        /// <summary>
        /// Status and Tag have getters only, so an implementer must compute or fix them itself;
        /// every other member here is settable.
        /// </summary>
        OrderStatusType Status{get;}
        string Tag { get; }
        string DateTime { get; set; }
        string LocationName { get; set; }
        string OrderNumber { get; set; }
        string OrderTotalPrice { get; set; }
        string OrderSubTotalPrice { get; set; }
        string CustomerEmailAddress { get; set; }
        string OrderRsn { get; set; }
        bool IsDelivery { get; set; }
        string DeliveryAddress { get; set; }
        IList<OrderHistoryItem> OrderHistoryItems { get; set; }
        string DeliveryStatus { get; set; }
        string DeliveryTrackingUrl { get; set; }
        OrderDeliveryMethod DeliveryMethod { get; set; }
        bool ShowDeliveryTracking { get; set; }
    }

}
