/*
 * Details of a validated voucher: offer PLU, promotion id, the code itself, and flags for
 * click-and-collect and delivery.
 */
using System;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
    [Serializable]
    [DataContract]
    public class VoucherValidateResponse
    {
        [DataMember]
        public string OfferPLU { get; set; }

        [DataMember]
        public string PromotionId { get; set; }

        [DataMember]
        public string VoucherCode { get; set; }

        [DataMember]
        public bool ClickAndCollect { get; set; }

        [DataMember]
        public bool Delivery { get; set; }
    }
}
