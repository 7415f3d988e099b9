/*
 * Extends MenuCache with a settable LocationMenu property.
 */
using PriroTix.UI.Core;
using PriroTix.UI.Models;
using Peltebex.Order.Models;

namespace PriroTix.UI.Helpers
{
    public class LocationMenuCache : MenuCache
    {
        public LocationMenu Menu { get; set; }
    }
}
