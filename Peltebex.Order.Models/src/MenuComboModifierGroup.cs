/*
 * Modifier group used inside combos, adding a minimum and a maximum quantity and the list of combo
 * options it offers.
 */
using Peltebex.Order.Models;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
    [DataContract]
    [Serializable]
    public class MenuComboModifierGroup : MenuModifierGroup
    {
        [DataMember]
        public int MinimumQuantity { get; set; }

        [DataMember]
        public int MaximumQuantity { get; set; }

        [DataMember]
        public List<MenuComboOption> Options { get; set; }

    }

}
