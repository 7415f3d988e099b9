/*
 * Holds display data for a product tile on top of BaseOrderItem: image and placeholder as
 * ImageSource, detail text, a combined price-and-energy string, the product id and the image size.
 * None of these properties raises change notifications.
 */
using Xamarin.Forms;

using PriroTix.AppResources;
using PriroTix.UI.Helpers;
using PriroTix.UI.Models;
using Peltebex.NornenorSettings.Models;

namespace PriroTix.UI.ViewModels
{
    public class ProductItem : BaseOrderItem
    {
        public ImageSource ImageUri { get; set; }

        public ImageSource PlaceholderImageResource { get; set; }

        public string ProductDetail { get; set; }

        public string LowestPriceAndEnergy { get; set; }

        public string ProductId { get; set; }

        public int ImageWidth { get; set; }

        public int ImageHeight { get; set; }
    }
}
