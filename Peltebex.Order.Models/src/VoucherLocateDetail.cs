/*
 * Whether a voucher offer is available at one location, identified by LocationId.
 */
using System;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
    [Serializable]
    [DataContract]
    public class VoucherLocateDetail
    {
        [DataMember]
        public string LocationId { get; set; }

        [DataMember]
        public bool IsOfferAvailable { get; set; }
    }
}
