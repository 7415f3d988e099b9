/*
 * A menu option with its modifier group name, display name, image, optional price, sort order,
 * nutrition per build type and images; Clone makes a shallow copy.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Peltebex.Order.Models
{
    [Serializable]
    [DataContract]
    public class MenuOption : ICloneable
    {
        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public string ModifierGroup { get; set; }

        [JsonIgnore]
        public ModifierGroupType ModifierGroupType
        {
            get
            {
                // Enum.TryParse here is case-sensitive; a null, empty or unrecognised group name
                // yields the enum's default value, so it cannot be told apart from a real default
                // member.
                if (Enum.TryParse(ModifierGroup, out ModifierGroupType returnValue))
                {
                    return returnValue;
                }

                return default(ModifierGroupType);
            }
        }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string ImageUrl { get; set; }

        [DataMember]
        public decimal? Price { get; set; }

        [DataMember]
        public int SortOrder { get; set; }

        [DataMember]
        public MenuOptionBuildType[] BuildTypes { get; set; }

        [DataMember]
        public List<MenuImage> Images { get; set; }

        public object Clone()
        {
            // The copy shares the BuildTypes array and the Images list with the original.
            return this.MemberwiseClone();
        }
    }
}
