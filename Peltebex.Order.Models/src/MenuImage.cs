/*
 * Pairs an image URL with its MediaType; MenuOption keeps a list of these.
 */
using System;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
    [Serializable]
    [DataContract]
    public class MenuImage
    {
        [DataMember]
        public MediaType MediaType { get; set; }

        [DataMember]
        public string ImageUrl { get; set; }
    }
}
