using System.Windows.Input;
using PriroTix.AppResources;
using PriroTix.UI.Models;
using Xamarin.Forms;

namespace PriroTix.UI.ViewModels
{
    /// <summary>
    /// View model for the loyalty card screen: the member's card number from the app state.
    /// </summary>
    public class NornenorPageViewModel : BaseViewModel
    {
        private Thickness m_SafeHeaderMargin;

        public NornenorPageViewModel()
        {
            CardNumber = ApplicationStateHelper.GetState()?.CardNumber;
        }

        public ICommand CloseCommand => new Command(async () => await BackPreviousPageAsync());

        /// <summary>
        /// Set by the page to push the header below the status bar or the iOS safe area.
        /// </summary>
        public Thickness SafeHeaderMargin
        {
            get => m_SafeHeaderMargin;
            set
            {
                m_SafeHeaderMargin = value;
                OnPropertyChanged(nameof(SafeHeaderMargin));
            }
        }

        public string CardNumber { get; }

        public bool HasCardNumber => !string.IsNullOrEmpty(CardNumber);

        public string FormattedCardNumber => string.Format(NornenorPage.NornenorNo, CardNumber);
    }
}
