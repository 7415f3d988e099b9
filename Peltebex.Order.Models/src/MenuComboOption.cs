/*
 * One option within a combo, with its own id, name, stock flag and nutrition. Its Modifiers hold
 * further combo modifier groups whose Options are again MenuComboOption, so options and groups
 * nest into a tree.
 */
using Peltebex.Order.Models;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
    [DataContract]
    [Serializable]
    public class MenuComboOption : MenuBuildOption
    {
        [DataMember]
        public string ComboOptionId { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public bool InStock { get; set; }

        [DataMember]
        public MenuNutrition Nutrition { get; set; }

        [DataMember]
        public List<MenuComboModifierGroup> Modifiers { get; set; }
    }
}
