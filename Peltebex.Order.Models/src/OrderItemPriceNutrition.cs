/*
 * Result of an item's price and energy calculation: unit and total prices, with nutrition objects
 * created up front so they can be added to directly.
 */
using System;
using System.Runtime.Serialization;

using Simplicity;

namespace Peltebex.Order.Models
{
    [Serializable]
    [DataContract]
    public class OrderItemPriceNutrition
    {
        [DataMember]
        public decimal UnitPrice { get; set; }

        [DataMember]
        public decimal TotalPrice { get; set; }

        [DataMember]
        public NutritionInfo UnitNutrition { get; set; } = new NutritionInfo();

        [DataMember]
        public NutritionInfo TotalNutrition { get; set; } = new NutritionInfo();
    }
}
