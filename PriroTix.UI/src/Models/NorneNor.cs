/*
 * Bindable model for one stored card entry in a selectable list. It holds the card number, label,
 * payment id and a default flag that drives the entry's frame styling.
 */
using PriroTix.UI.Helpers;
using Xamarin.Forms;
using PriroTix.AppResources;

namespace PriroTix.UI.Models
{
    public class NorneNor : ExtendedBindableObject
    {
        public string CardNumber { get; set; }

        /// <summary>
        /// Inserts CardNumber into the localized NornenorNo format string from the NornenorPage
        /// resources.
        /// </summary>
        public string FormattedCardNumber => string.Format(NornenorPage.NornenorNo, CardNumber);

        public bool HasCardNumber => !string.IsNullOrEmpty(CardNumber);

        public string CardLabel { get; set; }

        bool m_IsDefault = false;
        /// <summary>
        /// The setter raises change notices for IsDefault and the three Default* display properties
        /// so bound views restyle. It notifies even when the value is unchanged.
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

        bool m_IsAnotherCardOption = false;
        public bool IsAnotherCardOption
        {
            get => m_IsAnotherCardOption;
            set
            {
                m_IsAnotherCardOption = value;
                OnPropertyChanged(nameof(IsAnotherCardOption));
            }
        }

        public string PaymentId { get; set; }

        public string DefaultFontName => FontHelper.PeltebexFootLong;

        /// <summary>
        /// Green border for the default entry, grey for the others.
        /// </summary>
        public Color DefaultFrameBorderColor => IsDefault ? PeltebexColor.PeltebexGreen400 : PeltebexColor.Grey30;

        public double DefaultFrameBorderWidth => 2;
    }
}
