/*
 * Serializable request payloads that name a menu combo by MenuId, with a second form that also
 * lists the product ids chosen for it.
 */
using System;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
    [Serializable]
    [DataContract]
    public class ComboRequestData
    {
        [DataMember]
        public string MenuId { get; set; }
    }

    [Serializable]
    [DataContract]
    public class ComboChoiceRequestData
    {
        [DataMember]
        public string MenuId { get; set; }

        [DataMember]
        public System.Collections.Generic.List<string> ProductsChosen { get; set; }
    }
}
