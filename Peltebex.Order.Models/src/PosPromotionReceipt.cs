/*
 * Promotion content for a POS receipt: a QR code string plus label, title, header and footer
 * sections, each with its own font size, text and bold flag.
 */
using System;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
    [Serializable]
    [System.Runtime.Serialization.DataContract]
    public class PosPromotionReceipt
    {

        [System.Runtime.Serialization.DataMember]
        public string QRCode { get; set; }

        [System.Runtime.Serialization.DataMember]
        public PosPromotionReceiptSection QRCodeLabel { get; set; }

        [System.Runtime.Serialization.DataMember]
        public PosPromotionReceiptSection Title { get; set; }

        [System.Runtime.Serialization.DataMember]
        public PosPromotionReceiptSection Header { get; set; }

        [System.Runtime.Serialization.DataMember]
        public PosPromotionReceiptSection Footer { get; set; }
    }
}
