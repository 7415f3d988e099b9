/*
 * Ties a location, by id and by RSN, to its payment gateway settings;
 * PaymentGatewaySettingsResponse lists these entries.
 */
using System;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
    [Serializable]
    [DataContract]
    public class LocationPaymentSettings
    {
        [DataMember]
        public string LocationId { get; set; }

        [DataMember]
        public string LocationRsn { get; set; }

        [DataMember]
        public PaymentGatewaySettings PaymentGateway { get; set; }
    }
}
