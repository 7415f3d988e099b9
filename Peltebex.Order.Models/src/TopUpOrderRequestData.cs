/*
 * Top-up order as submitted: an optional profile id, source, platform and the TopUpOrder itself.
 */
using System;

namespace Peltebex.Order.Models
{
    [Serializable]
    [System.Runtime.Serialization.DataContract]
    public class TopUpOrderRequestData
    {
        /// <summary>
        /// Omitted from output when null.
        /// </summary>
        [System.Runtime.Serialization.DataMember(EmitDefaultValue = false)]
        public string ProfileId { get; set; }

        [System.Runtime.Serialization.DataMember]
        public OrderSource Source { get; set; }

        [System.Runtime.Serialization.DataMember]
        public OrderPlatform Platform { get; set; }

        [System.Runtime.Serialization.DataMember]
        public TopUpOrder Order { get; set; }

        /// <summary>
        /// Ignored by the contract, so it is never read from or written to serialized data.
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMember]
        public Guid Card_RSN { get; set; }
    }
}
