using System;
using System.Runtime.Serialization;


namespace Peltebex.Order.Models
{
    [Serializable]
    [DataContract]
    public class PaymentGatewaySettings
    {
        [DataMember]
        public PaymentGatewayType PaymentGateway { get; set; }

        [DataMember]
        public string UserId { get; set; }

        /// <summary>
        /// Marked as a DataMember, so the key goes out wherever this contract is serialized.
        /// </summary>
        [DataMember]
        public string ApiKey { get; set; }
    }
}
