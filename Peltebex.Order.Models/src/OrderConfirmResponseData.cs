/*
 * Serializable confirmation reply holding a URL and a ValidTo timestamp.
 */
using System;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
    [Serializable]
    [DataContract]
    public class OrderConfirmResponseData
    {
		[DataMember]
		public string URL { get; set; }

		[DataMember]
		public DateTime ValidTo { get; set; }
    }
}
