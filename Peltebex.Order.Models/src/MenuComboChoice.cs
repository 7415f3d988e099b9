using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
    /// <summary>
    /// One step of building a combo: the groups of items to choose from. Steps are taken in
    /// ChoiceOrder.
    /// </summary>
    [Serializable]
    [DataContract]
    public class MenuComboChoice
    {
        [DataMember]
        public string ChoiceId { get; set; }

        [DataMember]
        public int ChoiceOrder { get; set; }

        [DataMember]
        public List<MenuComboChoiceGroup> ChoiceGroups { get; set; }
    }

    /// <summary>
    /// A group of items offered at one combo step.
    /// </summary>
    [Serializable]
    [DataContract]
    public class MenuComboChoiceGroup
    {
        [DataMember]
        public string ChoiceGroupId { get; set; }

        [DataMember]
        public List<MenuComboChoiceItem> Items { get; set; }
    }
}
