/*
 * One styled block of promotion receipt text: the text, an integer font size and a bold flag, used
 * for each section of PosPromotionReceipt.
 */
using System;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
    [Serializable]
    [System.Runtime.Serialization.DataContract]
    public class PosPromotionReceiptSection
    {
        [System.Runtime.Serialization.DataMember]
        public int FontSize { get; set; }

        [System.Runtime.Serialization.DataMember]
        public string Text { get; set; }

        [System.Runtime.Serialization.DataMember]
        public bool Bold { get; set; }
    }
}
