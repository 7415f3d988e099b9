/*
 * Stored record of the delivery location, whose location becomes null once cleared.
 */
using Simplicity.UI.XF.Helpers;

namespace PriroTix.UI.Helpers
{
    public class DeliveryLocationCache : BaseCacheHelperModel
    {
        public LocationData DeliveryLocation { get; set; }
    }
}
