namespace Peltebex.Order.Models
{
    /// <summary>
    /// Kind of combo, parsed from its numeric PromotionTypeId; an id that is not a defined value
    /// reads as Unknown. The name is also the key of the PromotionType_ resources.
    /// </summary>
    public enum MenuComboType
    {
        Unknown = 0,
        NotSpecified = 1,
        None = 2,
        Meal = 3
    }
}
