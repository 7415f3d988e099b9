/*
 * A Xamarin.Forms search page that builds its own view model, uses it as the binding context and
 * hides the navigation bar. It toggles the header, the Cancel control and the current-location row
 * in response to keyboard, focus and delivery-toggle events. A messaging-center message sets a
 * flag that OnAppearing consumes to clear and focus the search entry the next time the page shows.
 */
using Lottie.Forms;
using PriroTix.UI.Behaviors;
using PriroTix.UI.Controls;
using PriroTix.UI.Helpers;
using PriroTix.UI.Models;
using PriroTix.UI.ViewModels;
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriroTix.UI.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FindPeltebexPage1 : BasePage
	{
		/// <summary>
		/// Created in either constructor and also assigned as BindingContext, so XAML bindings and
		/// these handlers share one instance.
		/// </summary>
		FindPeltebexViewModel m_ViewModel = null;
		System.Timers.Timer m_SearchKeyTimer;
		/// <summary>
		/// Set by the clear-search message and read in OnAppearing, so the clear happens when the
		/// page is next shown rather than when the message arrives.
		/// </summary>
		bool m_ShouldClearAndFocusOnApearing = false;
		bool m_ShouldRecalculateOnHeightChange = false;

		public FindPeltebexPage1()
		{
			m_SearchKeyTimer = new System.Timers.Timer();

			InitializeComponent();

			BindingContext = m_ViewModel = new FindPeltebexViewModel();
			m_ViewModel.CurrentPage = Core.PageType.FindPeltebexPage1;
			NavigationPage.SetHasNavigationBar(this, false);

			SubscribeToMessageCenterEvents();

			// Initialize progress bar
			m_ViewModel.RestaurantsAreLoading = true;
		}

		/// <summary>
		/// Same steps as the parameterless constructor, but passes categoryType and continueTo to
		/// the view model.
		/// </summary>
		public FindPeltebexPage1(string categoryType, Core.PageType continueTo)
		{
			m_SearchKeyTimer = new System.Timers.Timer();

			InitializeComponent();

			BindingContext = m_ViewModel = new FindPeltebexViewModel(categoryType, continueTo);
			m_ViewModel.CurrentPage = Core.PageType.FindPeltebexPage1;
			NavigationPage.SetHasNavigationBar(this, false);

			SubscribeToMessageCenterEvents();

			// Initialize progress bar
			m_ViewModel.RestaurantsAreLoading = true;
		}

		void SubscribeToMessageCenterEvents()
		{
			// The subscriber is the shared MsgObj, so unsubscribing first means only this
			// instance's callback stays registered for the message.
			MessagingCenter.Unsubscribe<MessageCenterData>(MessagingHelper.MsgObj, "FIND_A_PELTEBEX_CLEAR_SEARCH");
			MessagingCenter.Subscribe<MessageCenterData>(MessagingHelper.MsgObj, "FIND_A_PELTEBEX_CLEAR_SEARCH",
				(MessageCenterData sender) =>
				{
					m_ShouldClearAndFocusOnApearing = true;
				}, null);
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

			// Runs on every appearance, so each visit gets a fresh token.
			m_ViewModel.GenerateGooglePlacesSessionToken();

			if (m_ShouldClearAndFocusOnApearing)
			{
				SearchEntry.Text = string.Empty;
				SearchEntry.Focus();

				// Reset so that one message clears and focuses the entry only once.
				m_ShouldClearAndFocusOnApearing = false;
			}

            // Restores the normal header, which KeyboardShowing may have swapped for Cancel.
            Header.IsVisible = true;
            Cancel.IsVisible = false;
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}

		private void BackButtonTapped(object sender, EventArgs e)
		{
			Helpers.NavigationHelper.GoBack(true);
		}

		public override void RightButtonTapped(HandledEventArgs e)
		{
			m_ViewModel.Close();
		}

		public override void LeftButtonTapped(HandledEventArgs e)
		{
			// Sets Handled to report the tap as consumed.
			e.Handled = true;
		}

		private void KeyboardHiding(object sender, Simplicity.UI.XF.Services.SoftwareKeyboardEventArgs args)
		{
		}

		private async void KeyboardShowing(object sender, Simplicity.UI.XF.Services.SoftwareKeyboardEventArgs args)
		{
            // Swaps the header for Cancel; Cancel_Tapped and OnAppearing swap them back.
            Header.IsVisible = false;
            Cancel.IsVisible = true;
		}

        private void KeyboardView_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            Simplicity.UI.XF.KeyboardView view = sender as Simplicity.UI.XF.KeyboardView;

            if (e.PropertyName == "Height") {
                if (view.Margin.Bottom <= 0) {
                }
            }
        }

        /// <summary>
        /// Only in delivery mode: the current-location row is hidden while typing, and typed text
        /// with no predicted addresses is passed to CacheSearchAddress.
        /// </summary>
        private void SearchEntry_Focused(object sender, FocusEventArgs e) {
            if (m_ViewModel.ShouldDeliver) {
                if (!m_ViewModel.LocationDisabled) {
                    CurrentLocationStack.IsVisible = false;

                    if (!String.IsNullOrEmpty(SearchEntry.Text) && m_ViewModel.PredictedAddresses.Count == 0) {
                        m_ViewModel.CacheSearchAddress(SearchEntry.Text);
                    }
                } else {
                    CurrentLocationStack.IsVisible = false;
                }
            }
        }

        /// <summary>
        /// On leaving the entry in delivery mode, the row comes back only when location is enabled.
        /// </summary>
        private void SearchEntry_Unfocused(object sender, FocusEventArgs e) {
            if (m_ViewModel.ShouldDeliver) {
                if (!m_ViewModel.LocationDisabled) {
                    CurrentLocationStack.IsVisible = true;
                } else {
                    CurrentLocationStack.IsVisible = false;
                }
            }
        }

		/// <summary>
		/// The row follows ShowCurrentLocation, but stays hidden whenever location is disabled.
		/// </summary>
		private void DeliveryToggle_RightClicked(object sender, ToggleButtonEventArgs e)
		{
            if (!m_ViewModel.LocationDisabled) {
                CurrentLocationStack.IsVisible = m_ViewModel.ShowCurrentLocation;
            } else {
                CurrentLocationStack.IsVisible = false;
            }
		}

		private void SearchEntry_Cancelled(object sender, EventArgs e)
		{

		}

        private void Cancel_Tapped(object sender, EventArgs e) {
            Header.IsVisible = true;
            Cancel.IsVisible = false;
        }
	}
}
