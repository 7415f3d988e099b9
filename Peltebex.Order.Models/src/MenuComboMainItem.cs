/*
 * Main item of a menu combo: display name, description, an optional price, an image link and
 * nutrition data. A null Price means no price is set.
 */
using Peltebex.Order.Models;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
    public class MenuComboMainItem
    {

        [DataMember]
        public string DisplayName { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public decimal? Price { get; set; }

        [DataMember]
        public string ImageURL { get; set; }

        [DataMember]
        public MenuNutrition Nutrition { get; set; }
    }
}
