/*
 * One error detail entry: a code, a message, a Retry flag and an optional nested message carrying
 * item ids.
 */
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
    [DataContract(Namespace = "")]
    public class ResponseDetail
    {
        [DataMember]
        public string Code { get; set; }

        [DataMember]
        public string Message { get; set; }

        [DataMember]
        public bool Retry { get; set; }

        [DataMember]
        public ResponseDetailMessage Detail { get; set; }
    }
}
