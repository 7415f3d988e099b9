/*
 * Answer to confirming an order: a URL and the moment it stops being valid, kept as DateTimeOffset
 * so the offset survives.
 */
using System;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
    [Serializable]
    [System.Runtime.Serialization.DataContract]
    public class OrderConfirmResponse
    {
        [System.Runtime.Serialization.DataMember]
        public string URL { get; set; }

        [System.Runtime.Serialization.DataMember]
        public DateTimeOffset ValidTo { get; set; }
    }
}
