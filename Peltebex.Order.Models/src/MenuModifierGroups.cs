/*
 * Holds one MenuModifierGroup per fixed ingredient category, including a separate group for bread
 * customizations, plus an Other array for groups outside those categories. It follows the category
 * layout of MenuBuildOptions and MenuOptions, but unlike MenuOptions its Other slot is an array
 * rather than a single group.
 */
using System;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
    [Serializable]
    [DataContract]
    public class MenuModifierGroups
    {
        [DataMember] public MenuModifierGroup Bread { get; set; }
        [DataMember] public MenuModifierGroup BreadCustomizations { get; set; }
        [DataMember] public MenuModifierGroup Cheese { get; set; }
        [DataMember] public MenuModifierGroup Egg { get; set; }
        [DataMember] public MenuModifierGroup Extra { get; set; }
        [DataMember] public MenuModifierGroup Protein { get; set; }
        [DataMember] public MenuModifierGroup Sauce { get; set; }
        [DataMember] public MenuModifierGroup Seasonings { get; set; }
        [DataMember] public MenuModifierGroup Vegetable { get; set; }
        [DataMember] public MenuModifierGroup Cookies { get; set; }

        [DataMember] public MenuModifierGroup[] Other { get; set; }
    }
}
