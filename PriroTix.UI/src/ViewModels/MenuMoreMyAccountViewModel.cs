/*
 * Runs the My Account menu, whose commands open profile editing, the wallet, favourites and order
 * history. Favourites needs a selected restaurant. Without one, the user is asked whether to pick
 * a restaurant and, on OK, is taken to the restaurant search page.
 */
using System;
using System.Windows.Input;
using PriroTix.UI.Core;
using PriroTix.UI.Helpers;
using Simplicity.UI.XF.PromptTypes;
using Simplicity.UI.XF.Helpers;
using Xamarin.Forms;

namespace PriroTix.UI.ViewModels
{
    public class MenuMoreMyAccountViewModel : BaseViewModel
    {
        #region Commands
        /// <summary>
        /// Each read of a command property builds a new Command bound to its handler.
        /// </summary>
        public ICommand EditMyDetailsCommand
        {
            get { return new Command(EditMyDetails); }
        }
        public ICommand ManageWalletCommand
        {
            get { return new Command(ManageWallet); }
        }
        public ICommand FavouritesCommand
        {
            get { return new Command(Favourites); }
        }
        public ICommand OrdeHistoryCommand
        {
            get { return new Command(OrdeHistory); }
        }
        #endregion

        #region Constructors

        public MenuMoreMyAccountViewModel()
        {
        }

        #endregion

        #region Methods
        private void EditMyDetails()
        {
            NavigateFromTap(PageType.EditProfile);
        }

        private void ManageWallet()
        {
            NavigateFromTap(PageType.ManageWallet);
        }

        /// <summary>
        /// Reads the cached restaurant data on every tap. The popup's OK action opens the selection
        /// page; Cancel has no action.
        /// </summary>
        private async void Favourites()
        {
            // Get the current Restaurant
            var restaurantData = await RestaurantCacheHelper.GetDataAsync();
            if (restaurantData.CurrentSelectedRestaurant != null)
            {
                NavigateFromTap(PageType.Favourites);
            }
            else
            {
                // Analytics
                AnalyticsHelper.TrackPopup(PromptType.Information, GeneralPromptType.Info);

                // Ask user if the want to Search for a Sub                
                await PopupMessage.ShowOkCancelMessageAsync(AppResources.Menu.General_ErrorMessage_Title,
                                                                AppResources.Menu.SelectRestaurantMessage,
                                                                AppResources.Menu.Ok,
                                                                AppResources.Menu.Cancel, () => NavigateToSelectRestaurantPage(), null);
            }
        }

        private void OrdeHistory()
        {
            NavigateFromTap(PageType.OrderHistory);
        }

        /// <summary>
        /// Used as the popup's OK action, so it returns void; it awaits navigation to
        /// FindPeltebexPage1.
        /// </summary>
        private async void NavigateToSelectRestaurantPage()
        {
            // Go to select page
            await NavigationHelper.GoToAsync(PageType.FindPeltebexPage1);
        }

        #endregion
    }
}
