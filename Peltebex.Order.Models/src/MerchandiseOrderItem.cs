/*
 * One merchandise order line as a data contract, with its product name, quantity and subtotal each
 * a serialized member.
 */
using System;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
    /// <summary>
    /// One line of a merchandise order.
    /// </summary>
    [Serializable]
    [DataContract]
    public class MerchandiseOrderItem
    {
        [DataMember]
        public string ProductName { get; set; }

        [DataMember]
        public int Quantity { get; set; }

        /// <summary>
        /// Decimal keeps money amounts exact in base ten, without binary floating-point rounding.
        /// </summary>
        [DataMember]
        public decimal Subtotal { get; set; }
    }
}
