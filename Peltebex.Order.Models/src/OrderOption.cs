/*
 * A selected option on an order item with price, name and energy; options nest through their own
 * Options list, forming a tree that the item's flattening methods walk depth first.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using Simplicity;

namespace Peltebex.Order.Models
{
    [Serializable]
    [DataContract]
    public class OrderOption
    {
        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public decimal Price { get; set; }

        [DataMember]
        public decimal UnitPrice { get; set; }

        [DataMember]
        public string OptionName { get; set; }

        [DataMember]
        public NutritionInfo OptionNutrition { get; set; } = new NutritionInfo();

        [DataMember]
        public List<OrderOption> Options { get; set; }

        public OrderOption()
        {
        }
    }
}
