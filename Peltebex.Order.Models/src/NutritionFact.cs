namespace Peltebex.Order.Models
{
    /// <summary>
    /// Key of a MenuNutrition value: the numeric value as a string, so these numbers are the
    /// wire format.
    /// </summary>
    public enum NutritionFact
    {
        ServingSize = 0,
        TotalFat = 1,
        SaturatedFat = 2,
        TransFat = 3,
        Cholesterol = 4,
        Sodium = 5,
        Carbohydrate = 6,
        DietaryFiber = 7,
        Sugar = 8,
        Protein = 9,
        VitaminA = 10,
        VitaminC = 11,
        Calcium = 12,
        Iron = 13,
        EnergyKj = 14,
        EnergyKcal = 15
    }
}
