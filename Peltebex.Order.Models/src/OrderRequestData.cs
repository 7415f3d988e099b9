using System;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
    /// <summary>
    /// Pins the type arguments so callers can deserialize without naming them, as Order does.
    /// </summary>
    [Serializable]
    [DataContract]
    public class OrderRequestData : OrderRequestData<OrderItem, OrderOption> { }


    [Serializable]
    [DataContract]
    public class HistoryOrderRequestData : OrderRequestData<HistoryOrderItem, HistoryOrderOption> { }

    /// <summary>
    /// The constraint ties each item type to its own option type and to itself, so an item type
    /// must name itself as the second argument of OrderItem.
    /// </summary>
    [Serializable]
    [DataContract]
    public class OrderRequestData<TOrderItem, TOrderOption>
        where TOrderItem : OrderItem<TOrderOption, TOrderItem>
        where TOrderOption : OrderOption
    {
        /// <summary>
        /// The order RSN - If the RSN is supplied in the payload, we will retrieve the order and append the order items to those already in the order
        /// </summary>
        [DataMember]
        public string Rsn { get; set; }

        /// <summary>
        /// Id of an order that has already been submitted to be used as a basis for this new order
        /// </summary>
        [DataMember]
        public string Id { get; set; }

        /// <summary>
        /// Order number of an order already submitted to be used as a basis for this new order
        /// </summary>
        [DataMember]
        public string OrderNumber { get; set; }

        /// <summary>
        /// Left out of the payload when null, since EmitDefaultValue is false.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string ProfileId { get; set; } // This is required if the order is being authenticated. Not to be supplied for guest orders

        [DataMember]
        public string MenuId { get; set; }

        [DataMember]
        public OrderSource Source { get; set; }

        [DataMember]
        public OrderPlatform Platform { get; set; }

        /// <summary>
        /// Starts as an empty request, so Order is non-null unless set to null or deserialized from
        /// a null value.
        /// </summary>
        [DataMember]
        public OrderRequest<TOrderItem, TOrderOption> Order { get; set; } = new OrderRequest<TOrderItem, TOrderOption>();
    }
}
