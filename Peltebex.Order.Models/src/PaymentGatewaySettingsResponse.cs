using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
    [Serializable]
    [DataContract]
    public class PaymentGatewaySettingsResponse
    {
        /// <summary>
        /// Holds one entry per location.
        /// </summary>
        [DataMember]
        public List<LocationPaymentSettings> Items { get; set; }
    }
}
