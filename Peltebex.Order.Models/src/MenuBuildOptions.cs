/*
 * Describes the choices allowed when building a menu item: one option group per fixed ingredient
 * category, plus an Other array of extra groups told apart by Id. Each group has optional minimum
 * and maximum quantities and an array of options, each with an id, optional price and default
 * flag; bread options can nest their own customizations. Clone on groups and options uses
 * MemberwiseClone, so a clone shares its arrays with the source. The explicit
 * IMenuBuildOptionGroup implementations let code read and set bread and standard groups through
 * one interface.
 */
using System;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
    [Serializable]
    [DataContract]
    public class MenuBuildOptions
    {
        [DataMember] public MenuBuildBreadOptionGroup Bread { get; set; }
        [DataMember] public MenuBuildStandardOptionGroup Cheese { get; set; }
        [DataMember] public MenuBuildStandardOptionGroup Egg { get; set; }
        [DataMember] public MenuBuildStandardOptionGroup Extra { get; set; }
        [DataMember] public MenuBuildStandardOptionGroup Protein { get; set; }
        [DataMember] public MenuBuildStandardOptionGroup Sauce { get; set; }
        [DataMember] public MenuBuildStandardOptionGroup Seasonings { get; set; }
        [DataMember] public MenuBuildStandardOptionGroup Vegetable { get; set; }
        [DataMember] public MenuBuildStandardOptionGroup Cookies { get; set; }

        [DataMember] public MenuBuildOtherOptionGroup[] Other { get; set; }
    }

    [Serializable]
    [DataContract]
    public class MenuBuildOptionGroup : ICloneable
    {
        // If null there is no minimum
        [DataMember]
        public int? MinimumQuantity { get; set; }

        // If null there is no maximum
        [DataMember]
        public int? MaximumQuantity { get; set; }

        public virtual object Clone()
        {
            // Shallow copy: the quantity limits are copied, but an Options array in a subclass
            // still points at the original array.
            return this.MemberwiseClone();
        }
    }

    [Serializable]
    [DataContract]
    public class MenuBuildStandardOptionGroup : MenuBuildOptionGroup, IMenuBuildOptionGroup
    {
        [DataMember]
        public MenuBuildOption[] Options { get; set; }
        IMenuBuildOption[] IMenuBuildOptionGroup.Options
        {
            get => Options;
            // Setting an array created as IMenuBuildOption[] leaves Options null, because as only
            // succeeds when the array's runtime type is MenuBuildOption[] or a derived array such
            // as MenuBuildBreadOption[].
            set => Options = value as MenuBuildOption[];
        }
    }

    [Serializable]
    [DataContract]
    public class MenuBuildBreadOptionGroup : MenuBuildOptionGroup, IMenuBuildOptionGroup
    {
        [DataMember]
        public MenuBuildBreadOption[] Options { get; set; }

        public override object Clone()
        {
            // Gives the base shallow copy typed as this class; the copy shares the Options array,
            // and each bread option's Customizations, with the source.
            return base.Clone() as MenuBuildBreadOptionGroup;
        }

        IMenuBuildOption[] IMenuBuildOptionGroup.Options
        {
            get => Options;
            set => Options = value as MenuBuildBreadOption[];
        }
    }

    [Serializable]
    [DataContract]
    public class MenuBuildOtherOptionGroup : MenuBuildStandardOptionGroup
    {
        [DataMember]
        public string Id { get; set; }
    }

    [Serializable]
    [DataContract]
    public class MenuBuildOption : ICloneable, IMenuBuildOption
    {
        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public decimal? Price { get; set; }

        [DataMember]
        public bool? IsDefault { get; set; }

        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }

    [Serializable]
    [DataContract]
    public class MenuBuildBreadOption : MenuBuildOption
    {
        [DataMember]
        public MenuBuildOption[] Customizations { get; set; }
    }
}
