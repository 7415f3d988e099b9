/*
 * Adds IsOpen, a nullable IsOnline and a list of available times to the order validation result.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
    [Serializable]
    [DataContract]
    public class OrderValidateV2Response : OrderValidateResponse
    {
        [DataMember]
        public bool IsOpen { get; set; }

        [DataMember]
        public bool? IsOnline { get; set; }

        [DataMember]
        public List<DateTime> AvailableTimes { get; set; }
    }
}
