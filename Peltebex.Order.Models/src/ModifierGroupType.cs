namespace Peltebex.Order.Models
{
    /// <summary>
    /// Modifier group of a MenuOption, parsed by name from its ModifierGroup; an unknown name
    /// reads as Unknown.
    /// </summary>
    public enum ModifierGroupType
    {
        Unknown = 0,
        Bread = 1,
        BreadCustomization = 2,
        Cheese = 3,
        Extra = 4,
        Protein = 5,
        Sauce = 6,
        Seasoning = 7,
        Vegetable = 8
    }
}
