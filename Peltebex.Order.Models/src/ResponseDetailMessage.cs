/*
 * Nested detail message with the list of item ids it concerns, attached to a ResponseDetail.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
    [DataContract(Namespace = "")]
    public class ResponseDetailMessage
    {
        [DataMember]
        public string Message { get; set; }

        [DataMember]
        public List<string> ItemIds { get; set; }
    }
}
