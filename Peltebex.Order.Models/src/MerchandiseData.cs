/*
 * Wraps a list of Merchandise items as one serializable payload.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
    [Serializable]
    [DataContract]
    public class MerchandiseData
    {
        [DataMember]
        public List<Merchandise> Merchandise { get; set; }
    }
}
