using System;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
    [Serializable]
    [DataContract]
    public class MerchandiseOrderRequestData
    {
        /// <summary>
        /// Unlike the gift card requests, this request also carries an Rsn.
        /// </summary>
        [DataMember]
        public string Rsn { get; set; }

        /// <summary>
        /// Omitted from the payload when null, since EmitDefaultValue is false.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string ProfileId { get; set; } // This is required if the order is being authenticated. Not to be supplied for guest orders

        [DataMember]
        public OrderSource Source { get; set; }

        [DataMember]
        public OrderPlatform Platform { get; set; }

        [DataMember]
        public MerchandiseOrder Order { get; set; }
    }
}
