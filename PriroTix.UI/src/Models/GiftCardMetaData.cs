/*
 * Holds gift card options and limits: card designs, promo codes, and minimum and maximum amounts
 * per card and per top-up, plus an error code and message. Members are public fields, not
 * properties.
 */
using Xamarin.Forms;
using System;
using System.Collections.Generic;

namespace PriroTix.UI.Models
{
    /// <summary>
    /// Gift card meta data.
    /// </summary>
    public class GiftCardMetaData
    {
        public eGiftCards GiftCards; 
        public decimal MaxAmountPerCard;
        public decimal MinAmountPerCard;
        public decimal MaxAmountPerTopup;
        public decimal MinAmountPerTopup;
        public int ErrorCode;
        public string ErrorMessage;
    }

    /// <summary>
    /// eGift cards.
    /// </summary>
    public class eGiftCards
    {
        public List<Card> Cards;

        public List<PromoCode> Promocodes;
    }

    /// <summary>
    /// Card.
    /// </summary>
    public class Card
    {
        public string CardTemplate;
        public string Description;
        public string ImageUrl;

        /// <summary>
        /// Builds a new ImageSource on every read. new Uri throws when ImageUrl is null or is not
        /// an absolute URI.
        /// </summary>
        public ImageSource CardImageSource
        {
            get 
            {
                return ImageSource.FromUri(new Uri(ImageUrl));
            }
        }

        public int MaximumQuantityPerOrder;
    }


    /// <summary>
    /// Promo code.
    /// </summary>
    public class PromoCode
    {
        public string Code;
        public decimal DiscountPercentage;
        public DateTime ValidFrom;
        public DateTime ValidTo;

    }
}
