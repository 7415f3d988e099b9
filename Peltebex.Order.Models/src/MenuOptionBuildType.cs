/*
 * Holds one option's nutrition values for the build type named by BuildTypeId.
 */
using System;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
    [Serializable]
    [DataContract]
    public class MenuOptionBuildType
    {
        [DataMember]
        public string BuildTypeId { get; set; }

        [DataMember]
        public MenuNutrition Nutrition { get; set; }
    }
}
