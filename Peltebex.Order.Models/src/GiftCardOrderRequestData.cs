using System;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
    [Serializable]
    [DataContract]
    public class GiftCardOrderRequestData
    {
        /// <summary>
        /// When null, ProfileId is left out of the serialized payload because EmitDefaultValue is
        /// false.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string ProfileId { get; set; } // This is required if the order is being authenticated. Not to be supplied for guest orders

        [DataMember]
        public OrderSource Source { get; set; }

        [DataMember]
        public OrderPlatform Platform { get; set; }

        [DataMember]
        public GiftCardOrder Order { get; set; }
    }
}
