/*
 * Result of cancelling an order: its order type plus two reversal results typed as object, so
 * whatever result shape a caller stores is passed through as is.
 */
using System;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
    [Serializable]
    [System.Runtime.Serialization.DataContract]
    public class CancelOrderResponse
    {
        [System.Runtime.Serialization.DataMember]
        public OrderType OrderType { get; set; }

        [System.Runtime.Serialization.DataMember]
        public object PaymentProcessorReversalResult { get; set; }

        [System.Runtime.Serialization.DataMember]
        public object TransactionReversalResult { get; set; }

    }
}
