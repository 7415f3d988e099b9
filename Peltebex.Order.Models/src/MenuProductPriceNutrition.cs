/*
 * Holds a product's price, unit price and nutrition, set once in the constructor and exposed only
 * through getters.
 */
using System;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
    [Serializable]
    [DataContract]
    public class MenuProductPriceNutrition
    {
        private decimal m_UnitPrice;
        private decimal m_Price;
        private MenuNutrition m_Nutrition;

        /// <summary>
        /// The parameters come in the order price, then unitPrice, the reverse of the field order,
        /// so two swapped arguments still compile.
        /// </summary>
        public MenuProductPriceNutrition(decimal price, decimal unitPrice, MenuNutrition nutrition)
        {
            m_UnitPrice = unitPrice;
            m_Price = price;
            m_Nutrition = nutrition;
        }

        [DataMember]
        public decimal Price { get { return m_Price; } }

        [DataMember]
        public decimal UnitPrice { get { return m_UnitPrice; } }

        [DataMember]
        public MenuNutrition Nutrition { get { return m_Nutrition; } }
    }
}
