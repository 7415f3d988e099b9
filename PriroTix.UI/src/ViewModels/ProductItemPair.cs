/*
 * Pairs two product items as one row of a two-column list. A single-item row stores null as Item2,
 * which Item2IsVisible reports as hidden.
 */
using System;
using Xamarin.Essentials;

namespace PriroTix.UI.ViewModels
{
    public class ProductItemPair : Tuple<ProductItem, ProductItem>
    {
        private double? m_ItemDisplayWidth;

        public ProductItemPair(ProductItem Item1) : base(Item1, null)
        {
        }
        public ProductItemPair(ProductItem Item1, ProductItem Item2) : base(Item1, Item2)
        {
        }

        public bool Item1IsVisible
        {
            get
            {
                return Item1 != null;
            }
        }

        public bool Item2IsVisible
        {
            get
            {
                return Item2 != null;
            }
        }

        public double ItemDisplayWidth
        {
            get
            {
                if (!m_ItemDisplayWidth.HasValue)
                {
                    // Converts screen pixels to device-independent units, subtracts 32 and halves
                    // the result: a width of 1080 at density 3 gives (360 - 32) / 2 = 164. The
                    // value is cached per pair on first read.
                    m_ItemDisplayWidth = (DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density - 32) / 2;
                }
                return m_ItemDisplayWidth.Value;
            }
        }
    }
}
