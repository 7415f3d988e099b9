using System;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
    /// <summary>
    /// What every order response carries: the order's ids and totals.
    /// </summary>
    [Serializable]
    [DataContract]
    public class OrderResponseData
    {
        [DataMember]
        public string OrderId { get; set; }

        [DataMember]
        public string OrderRSN { get; set; }

        [DataMember]
        public Totals Totals { get; set; }
    }
}
