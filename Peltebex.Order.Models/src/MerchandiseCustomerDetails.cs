using System;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
    /// <summary>
    /// Customer of a merchandise order and the address it is posted to.
    /// </summary>
    [Serializable]
    [DataContract]
    public class MerchandiseCustomerDetails
    {
        [DataMember]
        public Address PostalAddress { get; set; }
    }
}
