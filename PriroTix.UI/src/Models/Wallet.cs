/*
 * Defines the wallet request and response shapes and WalletCard, a bindable card item for payment
 * lists. A WalletCard is either a saved card or a new-card option. A saved card shows a masked
 * number, an expiry, and an image and logo for its card type. A new-card option gets its label
 * from the IsSaveNewPaymentOption and IsOneOffOption flags. The bindable setters raise change
 * notifications, and IsDefault also notifies the font, border color and border width derived from
 * it.
 */
using System.Collections.Generic;

using AppResources = PriroTix.AppResources;
using Xamarin.Forms;
using PriroTix.UI.Helpers;


namespace PriroTix.UI.Models
{
    public class WalletBase
    {
        public string ProfileId { get; set; }
    }

    public class WalletRequestData : WalletBase
    {
        public string PaymentId { get; set; }
    }

    public class WalletResponseData
    {
        public List<WalletCard> Items { get; set; }
    }

    public class WalletAddCardRequestData : WalletBase
    {
        public WalletCard Card { get; set; }
    }

    public class WalletCard : ExtendedBindableObject
    {
        private bool m_IsDefault = false;
        private bool m_IsNewCardOption = false;
        private bool m_IsSaveNewPaymentOption = false;
        private bool m_IsOneOffOption = false;

        /// <summary>
        /// Labels for the save-new and one-off choices, set by the caller; each is shown only for a
        /// new-card option with the matching flag.
        /// </summary>
        private string m_SaveNewOptionText = string.Empty;
        private string m_OneOffOptionText = string.Empty;

        public string OneOffOptionText
        {
            get => m_OneOffOptionText;
            set
            {
                m_OneOffOptionText = value;
                OnPropertyChanged(nameof(OneOffOptionText));
            }
        }

        public string SaveNewOptionText
        {
            get => m_SaveNewOptionText;
            set
            {
                m_SaveNewOptionText = value;
                OnPropertyChanged(nameof(SaveNewOptionText));
            }
        }

        public bool IsOneOffOption
        {
            get => m_IsOneOffOption;
            set
            {
                m_IsOneOffOption = value;
                OnPropertyChanged(nameof(IsOneOffOption));
            }
        }

        public bool IsSaveNewPaymentOption
        {
            get => m_IsSaveNewPaymentOption;
            set
            {
                m_IsSaveNewPaymentOption = value;
                OnPropertyChanged(nameof(IsSaveNewPaymentOption));
            }
        }

        public string CardNumber { get; set; }
        public string CardType { get; set; }
        public int ExpiryMonth { get; set; }
        public int ExpiryYear { get; set; }
        /// <summary>
        /// Changing IsDefault also raises notifications for DefaultFontName,
        /// DefaultFrameBorderColor and DefaultFrameBorderWidth, which are computed from it and have
        /// no setters, so bound views refresh them.
        /// </summary>
        public bool IsDefault
        {
            get => m_IsDefault;
            set
            {
                m_IsDefault = value;
                OnPropertyChanged(nameof(IsDefault));

                OnPropertyChanged(nameof(DefaultFontName));
                OnPropertyChanged(nameof(DefaultFrameBorderColor));
                OnPropertyChanged(nameof(DefaultFrameBorderWidth));
            }
        }
        public bool IsNewCardOption
        {
            get => m_IsNewCardOption;
            set
            {
                m_IsNewCardOption = value;
                OnPropertyChanged(nameof(IsNewCardOption));
            }
        }
        public string PaymentId { get; set; }
        /// <summary>
        /// A new-card option shows its label from GetNewPaymentString; any other card shows the
        /// masked number from GetLastDigits.
        /// </summary>
        public string FormattedCardNumber { get
            {
               string formattedCardNumber;
                 if (IsNewCardOption)
                {
                    formattedCardNumber = GetNewPaymentString();
                }
                else
                {
                    formattedCardNumber = GetLastDigits(CardNumber);
                } 
                return formattedCardNumber;
            } 
        }
        public string CardImage { get => GetCardImage(); }
        public string CardProviderLogo { get => GetCardProviderLogo(); }
        public string CardExpiryText
        {
            get
            {
                string text = string.Empty;

                // Empty when both parts are 0. Otherwise each part is padded to at least two
                // digits, e.g. month 3 and year 2027 give "03" and "2027", while year 27 gives
                // "27".
                if (ExpiryMonth != default(int) || ExpiryYear != default(int))
                {
                    text = string.Format(AppResources.ManageWalletPage.CardExpiryDate, $"{ExpiryMonth:00}", $"{ExpiryYear:00}");
                }

                return text;
            }
        }
        public string DefaultFontName { get => IsDefault ? FontHelper.PeltebexFootLong : FontHelper.PeltebexSixInch; }
        public Color DefaultFrameBorderColor { get => IsDefault ? PeltebexColor.PeltebexGreen400 : PeltebexColor.Grey40; }
        public double DefaultFrameBorderWidth { get => IsDefault ? 2 : 1; }

        /// <summary>
        /// ToUpper makes the match case-insensitive; a null or unknown type gets the grey
        /// container.
        /// </summary>
        private string GetCardImage()
        {
            string img = string.Empty;
            switch (CardType?.ToUpper())
            {
                case "AMEX":
                    img = "CardContainerBlack";
                    break;
                case "MASTERCARD":
                    img = "CardContainerPurple";
                    break;
                case "VISA":
                    img = "CardContainerOrange";
                    break;
                default:
                    img = "CardContainerGrey";
                    break;
            }
            return img;
        }

        /// <summary>
        /// A null or unknown card type gets an empty logo name.
        /// </summary>
        private string GetCardProviderLogo()
        {
            string img = string.Empty;
            switch (CardType?.ToUpper())
            {
                case "AMEX":
                    img = "CardProviderAmex";
                    break;
                case "MASTERCARD":
                    img = "CardProviderMasterCard";
                    break;
                case "VISA":
                    img = "CardProviderVisa";
                    break;
                default:
                    break;
            }
            return img;
        }

        /// <summary>
        /// The save-new flag wins over the one-off flag; with neither set, the AddNewCard resource
        /// text is used.
        /// </summary>
        private string GetNewPaymentString()
        {
            if (IsSaveNewPaymentOption)
            {
                return SaveNewOptionText;
            }
            else if (IsOneOffOption)
            {
                return OneOffOptionText;
            }
            else return AppResources.TopUpPage.AddNewCard;
        }

        /// <summary>
        /// Shows "XXXX " followed by the last four characters, e.g. "4111 1111 1111 1234" gives
        /// "XXXX 1234". Stars among the last four become X, so a number ending "**12" gives "XXXX
        /// XX12". Trim can shorten the four, so a trailing space leaves three visible characters.
        /// </summary>
        private string GetLastDigits(string cardNumber)
        {
            if (string.IsNullOrEmpty(cardNumber)) return string.Empty;

            string formattedNumber = string.Empty;
            try
            {
                if (cardNumber.Length > 4)
                {
                    var lastFour = (cardNumber.Substring(cardNumber.Length - 4, 4)).Trim().Replace('*', 'X');
                    formattedNumber = $"XXXX {lastFour}";
                }
                else
                {
                    // Numbers of four or fewer characters are padded with X to four places, e.g.
                    // "12" gives "XXXX XX12"; an empty number was already returned as an empty
                    // string above.
                    switch (CardNumber.Length)
                    {
                        case 4:
                            formattedNumber = $"XXXX {CardNumber}";
                            break;
                        case 3:
                            formattedNumber = $"XXXX X{CardNumber}";
                            break;
                        case 2:
                            formattedNumber = $"XXXX XX{CardNumber}";
                            break;
                        case 1:
                            formattedNumber = $"XXXX XXX{CardNumber}";
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (System.Exception)
            {

            }
            return formattedNumber;
        }
    }
}
