/*
 * Serializable delivery details for a customer: address, free-text instructions and whether the
 * hand-off is contactless.
 */
using System;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
    [Serializable]
    [DataContract]
    public class CustomerDeliveryDetails
    {
        [DataMember]
        public Address DeliveryAddress { get; set; }

        [DataMember]
        public string DeliveryInstructions { get; set; }

        [DataMember]
        public bool IsContactless { get; set; }

        public CustomerDeliveryDetails()
        {
        }
    }
}
