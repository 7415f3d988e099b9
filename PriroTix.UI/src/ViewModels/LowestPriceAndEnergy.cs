/*
 * Pairs a price with an energy value, both doubles.
 */
namespace PriroTix.UI.ViewModels
{
    public class LowestPriceAndEnergy
    {
        public double Price { get; set; }
        public double Energy { get; set; }
    }
}
