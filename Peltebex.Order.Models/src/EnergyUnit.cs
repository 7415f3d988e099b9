namespace Peltebex.Order.Models
{
    /// <summary>
    /// Unit MenuNutrition.Energy reports in.
    /// </summary>
    public enum EnergyUnit
    {
        Kcal = 0,
        Kj = 1
    }
}
