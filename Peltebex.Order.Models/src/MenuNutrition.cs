/*
 * Stores nutrition facts as a dictionary from the numeric string of a NutritionFact value to a
 * decimal amount, so it serializes as a plain key/value collection. The named properties and
 * Energy all read through NutritionValue, which returns 0 for any fact that is not present.
 * SetNutritionValue writes with the same key form. AddNutritionValues and SubtractNutritionValues
 * change this instance in place using another instance's entries, so callers can build up or
 * reduce a running total.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
    [Serializable]
    [CollectionDataContract]
    [JsonDictionary]
    public class MenuNutrition : Dictionary<string, decimal>
    {
        public MenuNutrition() : base() { }
        public MenuNutrition(IDictionary<string, decimal> dictionary) : base(dictionary) { }

        [JsonIgnore]
        public decimal ServingSize => NutritionValue(NutritionFact.ServingSize);

        [JsonIgnore]
        public decimal TotalFat => NutritionValue(NutritionFact.TotalFat);

        [JsonIgnore]
        public decimal SaturatedFat => NutritionValue(NutritionFact.SaturatedFat);

        [JsonIgnore]
        public decimal TransFat => NutritionValue(NutritionFact.TransFat);

        [JsonIgnore]
        public decimal Cholesterol => NutritionValue(NutritionFact.Cholesterol);

        [JsonIgnore]
        public decimal Sodium => NutritionValue(NutritionFact.Sodium);

        [JsonIgnore]
        public decimal Carbohydrate => NutritionValue(NutritionFact.Carbohydrate);

        [JsonIgnore]
        public decimal DietaryFiber => NutritionValue(NutritionFact.DietaryFiber);

        [JsonIgnore]
        public decimal Sugar => NutritionValue(NutritionFact.Sugar);

        [JsonIgnore]
        public decimal Protein => NutritionValue(NutritionFact.Protein);

        [JsonIgnore]
        public decimal VitaminA => NutritionValue(NutritionFact.VitaminA);

        [JsonIgnore]
        public decimal VitaminC => NutritionValue(NutritionFact.VitaminC);

        [JsonIgnore]
        public decimal Calcium => NutritionValue(NutritionFact.Calcium);

        [JsonIgnore]
        public decimal Iron => NutritionValue(NutritionFact.Iron);

        [JsonIgnore]
        public decimal EnergyKcal => NutritionValue(NutritionFact.EnergyKcal);

        [JsonIgnore]
        public decimal EnergyKj => NutritionValue(NutritionFact.EnergyKj);

        /// <summary>
        /// Every caller gets the same instance, and since the class is a mutable dictionary, any
        /// write made through Empty is seen by every other user of it.
        /// </summary>
        [JsonIgnore]
        public static MenuNutrition Empty { get { return m_Empty; } }

        /// <summary>
        /// Any unit other than Kcal or Kj falls through the switch and returns 0.
        /// </summary>
        public decimal Energy(EnergyUnit units)
        {
            decimal nutritionValue = 0;
            switch (units)
            {
                case EnergyUnit.Kcal:
                    nutritionValue = NutritionValue(NutritionFact.EnergyKcal);
                    break;
                case EnergyUnit.Kj:
                    nutritionValue = NutritionValue(NutritionFact.EnergyKj);
                    break;
            }
            return nutritionValue;
        }

        public decimal NutritionValue(NutritionFact nutritionFactId)
        {
            decimal nutritionValue = 0;
            // The "d" format gives the enum's underlying number as a string, so a member whose
            // value is 3 is keyed "3", not by its name.
            string key = nutritionFactId.ToString("d");
            // The ContainsKey check avoids KeyNotFoundException; the cost is that a missing fact
            // and a stored zero both read as 0.
            if (this.ContainsKey(key))
            {
                nutritionValue = this[key];
            }
            return nutritionValue;
        }

        public void SetNutritionValue(NutritionFact nutritionFactId, decimal value)
        {
            string key = nutritionFactId.ToString("d");
            // The indexer adds a new entry or overwrites an existing one, so repeated calls keep
            // the last value.
            this[key] = value;
        }

        /// <summary>
        /// Add the suppled nutrition's values to this instance's nutrition values. 
        /// </summary>
        /// <param name="nutrition">The nutrition to be added</param>
        /// <remarks>This method will test for matching nutrition facts. Where matches are found, the nutrition values will be summed</remarks>
        public void AddNutritionValues(MenuNutrition nutrition)
        {
            // Keys come from the argument only. With this = {"1": 10} and nutrition = {"1": 5,
            // "2": 3}, the result is {"1": 15, "2": 3}. A null argument throws when its Keys are
            // read.
            foreach (var key in nutrition.Keys)
            {
                if (this.ContainsKey(key))
                {
                    this[key] = this[key] + nutrition[key];
                }
                else
                {
                    this[key] = nutrition[key];
                }
            }
        }

        /// <summary>
        /// Subtract the suppled nutrition's values from this instance's nutrition values. 
        /// </summary>
        /// <param name="nutrition">The nutrition to be subtracted</param>
        /// <remarks>This method will test for matching nutrition facts. Where matches are found, the nutrition values of this instance 
        /// will be reduced by the nutrition values in the supplied nutrition instance</remarks>
        public void SubtractNutritionValues(MenuNutrition nutrition)
        {
            foreach (var key in nutrition.Keys)
            {
                // A fact missing from this instance is skipped rather than stored as a negative
                // value.
                if (this.ContainsKey(key))
                {
                    this[key] = this[key] - nutrition[key];
                    // Clamps at zero: 4 minus 6 stores 0, not -2, so adding the same instance back
                    // afterwards gives 6 rather than the original 4.
                    if (this[key] < 0)
                    {
                        this[key] = 0;
                    }
                }
            }
        }

        // fields
        static MenuNutrition m_Empty = new MenuNutrition();
    }
}
