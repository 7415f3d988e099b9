using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
    /// <summary>
    /// Items here are typed OrderItem&lt;OrderOption, OrderItem&gt;, whereas OrderRequestData uses
    /// OrderItem directly.
    /// </summary>
    [Serializable]
    [DataContract]
    public class Order : Order<OrderItem<OrderOption, OrderItem>, OrderOption>
    {
        // Note: This is the same as the base class, but there is no need for type arguments in the deserialisation statement.
        //  e.g. Instead of a: JsonConvert.DeserializeObject<Order<OrderItem<OrderOption, OrderItem>, OrderOption>>(jsonResponse) you have
        //  just: JsonConvert.DeserializeObject<Order>(jsonResponse) that resolves the type arguments
    }

    [Serializable]
    [DataContract]
    public class HistoryOrder : Order<HistoryOrderItem, HistoryOrderOption>
    {
        // Note: This is the same as the base class, but there is no need for type arguments in the deserialisation statement.
        //  e.g. Instead of a: JsonConvert.DeserializeObject<Order<HistoryOrderItem, HistoryOrderOption>>(jsonResponse) you have
        //  just: JsonConvert.DeserializeObject<HistoryOrder>(jsonResponse) that resolves the type arguments
    }

    /// <summary>
    /// Unlike OrderRequestData, this base puts no constraints on its type arguments. Items has no
    /// initializer, so it is null when the payload omits it.
    /// </summary>
    [Serializable]
    [DataContract]
    public class Order<TOrderItem, TOrderOption>
    {
        [DataMember]
        public string LocationId { get; set; }

        [DataMember]
        public OrderCategory OrderCategory { get; set; }

        [DataMember]
        public List<TOrderItem> Items { get; set; }
    }
}
