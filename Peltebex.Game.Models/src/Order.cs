/*
 * Describes an order as data contracts: its identifiers, expected ready time and item lines with
 * quantities.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Peltebex.Game.Models
{
    [DataContract]
    [Serializable]
    public class OrderData
    {
        [DataMember] public string OrderId { get; set; }
        [DataMember] public string ProfileId { get; set; }
        [DataMember] public string LocationId { get; set; }
        
        [DataMember]
        public List<OrderItemData> Items { get; set; }
        
        [DataMember]
        public DateTimeOffset ExpectedReadyTime { get; set; }
    }
    
    [DataContract]
    [Serializable]
    public class OrderItemData
    {
        [DataMember] public string ItemId { get; set; }
        [DataMember] public int Quantity { get; set; }
        
        /// <summary>
        /// Marked IgnoreDataMember, so only ItemId and Quantity are written when an item is
        /// serialized.
        /// </summary>
        [IgnoreDataMember] public string PLU { get; set; }
    }
}
