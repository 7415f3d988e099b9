/*
 * An error code and description for one step of payment completion; PaymentCompleteResponse holds
 * four of them.
 */
using System;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
    [Serializable]
    [System.Runtime.Serialization.DataContract]
    public class PaymentCompleteError
    {
        [System.Runtime.Serialization.DataMember]
        public int ErrorCode { get; set; }

        [System.Runtime.Serialization.DataMember]
        public string ErrorDescription { get; set; }
    }
}
