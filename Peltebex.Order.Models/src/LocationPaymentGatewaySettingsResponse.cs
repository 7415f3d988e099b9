/*
 * Response holding the payment gateway settings of a single location.
 */
using System;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
    [Serializable]
    [DataContract]
    public class LocationPaymentGatewaySettingsResponse
    {
        [DataMember]
        public LocationPaymentSettings Location { get; set; }
    }
}
