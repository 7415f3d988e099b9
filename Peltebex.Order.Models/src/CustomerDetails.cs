using System;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
    /// <summary>
    /// Who an order is for: name, phone number and, for delivery, where it goes.
    /// </summary>
    [Serializable]
    [DataContract]
    public class CustomerDetails
    {
        [DataMember]
        public string FirstName { get; set; }

        [DataMember]
        public string LastName { get; set; }

        [DataMember]
        public string PhoneNumber { get; set; }

        [DataMember]
        public CustomerDeliveryDetails Delivery { get; set; }
    }
}
