/*
 * Backs a popup that lets the user either keep the restaurant already selected or choose another.
 * The constructor stores the caller's page type and starts loading in the background through
 * BeginWorkAsync, so the bound texts appear only once loading finishes. Loading fills the heading
 * and both button labels from OrderPage resources and reads the selected restaurant's name from
 * RestaurantCacheHelper. The two commands only navigate: one to the order landing page, the other
 * to FindPeltebexPage1.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using PriroTix.AppResources;
using PriroTix.UI.Core;
using PriroTix.UI.Helpers;
using PriroTix.UI.Services;
using Simplicity.UI.XF.Popup;
using Xamarin.Forms;

namespace PriroTix.UI.ViewModels
{
    public class RestaurantConfirmPopupViewModel : BaseViewModel
    {
        #region Fields
        
        private string m_Heading;
        private string m_CurrentSelectedRestaurant;
        private string m_ThisRestaurantButtonText;
        private string m_AnotherRestaurantButtonText;
        private bool m_UseCurrentButtonEnabled;

        private IPopupNavigation m_PopupContext;

        /// <summary>
        /// Page type of the screen that opened the popup. Tracked exceptions and error popups
        /// raised while loading are tagged with it.
        /// </summary>
        private readonly PageType m_CallerPageType;
        
        #endregion

        #region Commands
        
        /// <summary>
        /// Each get returns a new Command instance that wraps the same handler.
        /// </summary>
        public ICommand ThisRestaurantCommand
        {
            get { return new Command(CurrentRestaurantAsync); }
        }

        public ICommand AnotherRestaurantCommand
        {
            get { return new Command(SelectRestaurantAsync); }
        }
        #endregion 

        #region Constructor

        public RestaurantConfirmPopupViewModel(IPopupNavigation popupcontext, PageType callerPageType)
        {
            m_PopupContext = popupcontext;
            m_CallerPageType = callerPageType;

            // Not awaited, so the constructor returns at once. The properties are set later, and
            // each setter raises OnPropertyChanged so the view picks up the values.
            BeginWorkAsync(LoadDataAsync).ConfigureAwait(false);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the heading.
        /// </summary>
        public string Heading
        {
            get => m_Heading;
            set
            {
                m_Heading = value;
                OnPropertyChanged(nameof(Heading));
            }
        }

        /// <summary>
        /// Gets or sets the restaurant name.
        /// </summary>
        public string CurrentSelectedRestaurant
        {
            get => m_CurrentSelectedRestaurant;
            set
            {
                m_CurrentSelectedRestaurant = value;
                OnPropertyChanged(nameof(CurrentSelectedRestaurant));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the use current button is enabled
        /// </summary>
        public bool UseCurrentButtonEnabled
        {
            get => m_UseCurrentButtonEnabled;
            set
            {
                m_UseCurrentButtonEnabled = value;
                OnPropertyChanged(nameof(UseCurrentButtonEnabled));
            }
        }

        /// <summary>
        /// Gets or sets the text of the this restaurant button.
        /// </summary>
        public string ThisRestaurantButtonText
        {
            get => m_ThisRestaurantButtonText;
            set
            {
                m_ThisRestaurantButtonText = value;
                OnPropertyChanged(nameof(ThisRestaurantButtonText));
            }
        }

        /// <summary>
        /// Gets or sets the text of the another restaurant button.
        /// </summary>
        public string AnotherRestaurantButtonText
        {
            get => m_AnotherRestaurantButtonText;
            set
            {
                m_AnotherRestaurantButtonText = value;
                OnPropertyChanged(nameof(AnotherRestaurantButtonText));
            }
        }
        #endregion

        #region Methods
        
        private async Task<bool> LoadDataAsync()
        {
            try
            {
                // When VerifyValidAppState returns null, nothing is loaded, and the heading,
                // button texts and restaurant name all stay null.
                var appState = VerifyValidAppState();
                
                if (appState != null)
                { 
                    Heading = OrderPage.SelectedRestaurant;
                    ThisRestaurantButtonText = OrderPage.ThisRestaurant;
                    AnotherRestaurantButtonText = OrderPage.AnotherRestaurant;

                    // A null result from the cache leaves CurrentSelectedRestaurant unchanged, so
                    // the popup shows its heading and button labels without a restaurant name.
                    var currentSelectedRestaurant = await RestaurantCacheHelper.GetSelectedRestaurantAsync();

                    if (currentSelectedRestaurant != null)
                    {
                        CurrentSelectedRestaurant = currentSelectedRestaurant.Name;
                    }
                }
               
            }
            catch (ConnectivityException)
            {
                PopupMessage.ConnectionError();
            }
            catch (Exception e)
            {
                // Any failure other than a connectivity error is reported against the caller's
                // page type, with int.MinValue passed for both the error code and the status code.
                AppCenterHelper.TrackException(e, m_CallerPageType);
                PopupMessage.Error(int.MinValue, int.MinValue, m_CallerPageType, null, null);
            }

            // Returns true on every path, including after an error popup has been shown.
            return true;
        }

        private void CurrentRestaurantAsync()
        {
            NavigationHelper.GoTo(PageType.OrderLanding);
        }

        private void SelectRestaurantAsync()
        {
            NavigationHelper.GoTo(PageType.FindPeltebexPage1);
        }
        #endregion
    }
}
