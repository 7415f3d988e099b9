/*
 * A merchandise order: the customer details, the ordered items and an optional purchase order
 * number.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
    [Serializable]
    [DataContract]
    public class MerchandiseOrder
    {
        [DataMember]
        public MerchandiseCustomerDetails Customer { get; set; }
        [DataMember]
        public List<MerchandiseOrderItem> Items { get; set; }

        //For optional purchase order - (PO)
        [DataMember]
        public string PurchaseOrderNumber { get; set; }
    }
}
