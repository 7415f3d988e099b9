/*
 * Backs the manage-wallet screen. On construction it loads the user's saved payment cards from the
 * service into an observable collection. Two commands let the view set a card as default or remove
 * one, each taking the card's payment id as its parameter. Every service call runs through
 * BeginWorkAsync and follows one pattern: read the stored app state, call the service with its
 * token and the shared CancellationSource token, verify the response, then either update the
 * wallet or show an error popup and navigate back. A removal is handed to an OK/Cancel popup and
 * reloads the whole wallet on success, while setting a default only flips the local IsDefault
 * flags.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using PriroTix.UI.Core;
using PriroTix.UI.Helpers;
using PriroTix.UI.Models;
using PriroTix.UI.Services;
using Xamarin.Forms;

namespace PriroTix.UI.ViewModels
{
    public class WalletViewModel : BaseViewModel
    {
        /// <summary>
        /// Each read of these properties builds a new Command. A parameter that is not a string
        /// does nothing.
        /// </summary>
        public ICommand SetDefaultCardCommand => new Command(SetDefaultCard);
        public ICommand RemoveCardCommand => new Command(RemoveCard);

        /// <summary>
        /// These are backing fields for the properties below. Writing the fields directly raises no
        /// change notification, so bound views refresh only when the properties are set.
        /// </summary>
        public bool m_NoWalletCards;
        public bool m_WalletHasCards;
        public double m_WalletCardsFooterHeight;
        /// <summary>
        /// The collection is created once and then cleared and refilled in place by
        /// GetWalletDataAsync, so bindings to this instance keep seeing updates.
        /// </summary>
        private ObservableCollection<WalletCard> m_Wallet = new ObservableCollection<WalletCard>();

        public WalletViewModel()
        {
            // The load is started but not awaited, so the constructor returns before the wallet is
            // filled.
            BeginWorkAsync(GetWalletDataAsync);
        }

        /// <summary>
        /// The saved wallet cards
        /// </summary>
        public ObservableCollection<WalletCard> Wallet
        {
            get => m_Wallet;
            set
            {
                // Replacing the collection also raises change events for WalletHasCards and
                // NoWalletCards. Their values still come from their own fields, which are assigned
                // only in GetWalletDataAsync.
                m_Wallet = value;
                OnPropertyChanged(nameof(Wallet));
                OnPropertyChanged(nameof(WalletHasCards));
                OnPropertyChanged(nameof(NoWalletCards));
            }
        }

        /// <summary>
        /// Indicates whether there are any saved wallet cards
        /// </summary>
        public bool WalletHasCards
        {
            get => m_WalletHasCards;
            set
            {
                m_WalletHasCards = value;
                OnPropertyChanged(nameof(WalletHasCards));
            }
        }

        /// <summary>
        /// Indicates whether there are no saved wallet cards
        /// </summary>
        public bool NoWalletCards
        {
            get => m_NoWalletCards;
            set
            {
                m_NoWalletCards = value;
                OnPropertyChanged(nameof(NoWalletCards));
            }
        }

        /// <summary>
        /// The height of the wallet cards footer
        /// </summary>
        public double WalletCardsFooterHeight
        {
            get => m_WalletCardsFooterHeight;
            set
            {
                m_WalletCardsFooterHeight = value;
                OnPropertyChanged(nameof(WalletCardsFooterHeight));
            }
        }

        private void SetDefaultCard(object obj)
        {
            if (obj is string paymentId)
            {
                // The payment id is passed through BeginWorkAsync as the argument to
                // SetDefaultCardAsync.
                BeginWorkAsync(SetDefaultCardAsync, paymentId);
            }
        }

        private void RemoveCard(object obj)
        {
            if (obj is string paymentId)
            {
                ConfirmRemoveCard(paymentId);
            }
        }

        /// <summary>
        /// This is async void, so RemoveCard does not wait for the popup. The popup is recorded in
        /// analytics before it is shown, and the removal is handed to it as a callback that starts
        /// RemoveCardAsync through BeginWorkAsync.
        /// </summary>
        private async void ConfirmRemoveCard(string paymentId)
        {
            Simplicity.UI.XF.Helpers.AnalyticsHelper.TrackPopup(Simplicity.UI.XF.PromptTypes.PromptType.Prompt,
                                                                Simplicity.UI.XF.PromptTypes.GeneralPromptType.Onload);
            // show popup and continue
            await PopupMessage.ShowOkCancelMessageAsync(
                AppResources.ManageWalletPage.Popup_Heading_RemoveCard,
                AppResources.ManageWalletPage.Popup_Message_RemoveCard,
                AppResources.ManageWalletPage.Popup_Button_OK_RemoveCard,
                AppResources.ManageWalletPage.Popup_Button_Cancel_RemoveCard,
                () => BeginWorkAsync(RemoveCardAsync, paymentId));
        }

        /// <summary>
        /// Makes the card with paymentId the only default, writing IsDefault only on cards whose
        /// flag is wrong. Example: with A (default), B and C and paymentId B, A is set false, B is
        /// set true and C is skipped. If no card matches, every default flag ends up cleared.
        /// </summary>
        private void UpdateWalletDefault(string paymentId)
        {
            for (int i = 0; i < Wallet.Count; i++)
            {
                // A card is skipped when its flag already matches: either it is not the target and
                // not default, or it is the target and already default.
                if (Wallet[i].PaymentId != paymentId && !Wallet[i].IsDefault || 
                    Wallet[i].PaymentId == paymentId && Wallet[i].IsDefault)
                {
                    continue;
                }

                Wallet[i].IsDefault = Wallet[i].PaymentId == paymentId;
            }
        }

        /// <summary>
        /// Always returns true. Failures are reported through popups and back navigation, not
        /// through the result. RemoveCardAsync also awaits this method to refresh after a removal.
        /// </summary>
        private async Task<bool> GetWalletDataAsync()
        {
            Request request = new Request();

            try
            {
                // Verify if the data stored is valid
                ApplicationState appState = VerifyValidAppState();
                // A null app state skips the request entirely, and this method shows no popup in
                // that case.
                if (appState != null)
                {
                    DataResponse<WalletResponseData> result = await request.GetSavedWalletCards(
                        appState.Token, CancellationSource.Token);

                    // When VerifyServiceResponse returns false, this method does nothing further.
                    if (await VerifyServiceResponse(result))
                    {
                        // check to see the errorCode
                        if (result.ErrorCode == 0)
                        {
                            AnalyticsServiceHelper.TrackApiCall(PageType.ManageWallet, ApiEndpoint.GetWalletCards, result.Data?.Items?.Count > 0, result.ErrorCode, result.StatusCode);
                            // Proceed with fetching the details
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                Wallet.Clear();

                                // Fetch the wallet cards if any
                                if (result.Data?.Items?.Count > 0)
                                {
                                    foreach (WalletCard card in result.Data.Items)
                                    {
                                        // Utilize cards that have the needed data
                                        if (string.IsNullOrEmpty(card.PaymentId) ||
                                            string.IsNullOrEmpty(card.CardType) ||
                                            string.IsNullOrEmpty(card.CardNumber))
                                        {
                                            continue;
                                        }

                                        Wallet.Add(card);
                                    }
                                }
                            });

                            // Update the UI
                            WalletHasCards = (result.Data?.Items?.Count > 0);
                            NoWalletCards = !WalletHasCards;
                        }
                        else
                        {
                            NotBusy();
                            // Error dialog and action
                            AnalyticsServiceHelper.TrackApiError(PageType.ManageWallet, ApiEndpoint.GetWalletCards, result.ErrorCode, result.StatusCode);
                            // The busy state is cleared first, then the service's codes and
                            // details go to the error popup before the page is left.
                            await PopupMessage.Error(result.ErrorCode, (int) result.StatusCode, PageType.ManageWallet, result.ErrorDetail, result.ErrorDescription);
                            await BackPreviousPageAsync();
                        }
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // If the shared CancellationSource was cancelled, or the view model is disposed,
                // the method ends with no popup. Any other cancellation is reported as a
                // connection timeout.
                if (!IsDisposed && !(CancellationSource?.IsCancellationRequested ?? false))
                {
                    await PopupMessage.ConnectionTimeout();
                    await BackPreviousPageAsync();
                }
            }
            catch (ConnectivityException)
            {
                NotBusy();
                await PopupMessage.ConnectionError();
                await BackPreviousPageAsync();
            }
            catch (Exception ex)
            {
                NotBusy();
                AppCenterHelper.TrackException(ex, PageType.ManageWallet);
                // int.MinValue is passed for both the error code and the status code because no
                // service response is available here.
                await PopupMessage.Error(int.MinValue, int.MinValue, PageType.ManageWallet);
                await BackPreviousPageAsync();
            }

            return true;
        }

        /// <summary>
        /// Sends the payment id together with the profile id from app state. On success it awaits a
        /// full reload through GetWalletDataAsync instead of removing the card locally, so Wallet
        /// and both flags come from the server's list.
        /// </summary>
        private async Task<bool> RemoveCardAsync(string paymentId)
        {
            Request request = new Request();
            try
            {
                // Verify if the data stored is valid
                ApplicationState appState = VerifyValidAppState();
                if (appState != null)
                {
                    // Call to get info from base site
                    WalletRequestData data = new WalletRequestData
                    {
                        PaymentId = paymentId,
                        ProfileId = appState.ProfileID
                    };

                    DataResponse<ServiceResponse> result = await request.RemoveCardFromWallet(
                        appState.Token, data, CancellationSource.Token);

                    // Verify the response
                    if (await VerifyServiceResponse(result))
                    {
                        // check to see the errorCode
                        if (result.ErrorCode == 0)
                        {
                            AnalyticsServiceHelper.TrackApiCall(PageType.ManageWallet, ApiEndpoint.DeleteWalletCard, false, result.ErrorCode, result.StatusCode);

                            // Update the card count and data
                            await GetWalletDataAsync();
                        }
                        else
                        {
                            NotBusy();
                            // Error dialog and action
                            AnalyticsServiceHelper.TrackApiError(PageType.ManageWallet, ApiEndpoint.DeleteWalletCard,
                                                                 result.ErrorCode, result.StatusCode);
                            await PopupMessage.Error(result.ErrorCode, (int) result.StatusCode, PageType.ManageWallet, result.ErrorDetail, result.ErrorDescription);
                            await BackPreviousPageAsync();
                        }
                    }
                }
            }
            catch (OperationCanceledException)
            {
                if (!IsDisposed && !(CancellationSource?.IsCancellationRequested ?? false))
                {
                    await PopupMessage.ConnectionTimeout();
                    await BackPreviousPageAsync();
                }
            }
            catch (ConnectivityException)
            {
                NotBusy();
                await PopupMessage.ConnectionError();
                await BackPreviousPageAsync();
            }
            catch (Exception ex)
            {
                NotBusy();
                AppCenterHelper.TrackException(ex, PageType.ManageWallet);
                await PopupMessage.Error(int.MinValue, int.MinValue, PageType.ManageWallet);
                await BackPreviousPageAsync();
            }

            return true;
        }

        /// <summary>
        /// Returns early without a request when the card is already default. The card must be
        /// present in Wallet, because the lookup result is read directly.
        /// </summary>
        private async Task<bool> SetDefaultCardAsync(string paymentId)
        {
            if (Wallet.FirstOrDefault(x => x.PaymentId == paymentId).IsDefault)
            {
                return true;
            }

            Request request = new Request();

            try
            {
                // Verify if the data stored is valid
                ApplicationState appState = VerifyValidAppState();
                if (appState != null)
                {
                    // Call to get info from base site
                    WalletRequestData data = new WalletRequestData
                    {
                        PaymentId = paymentId,
                        ProfileId = appState.ProfileID
                    };

                    DataResponse<ServiceResponse> result = await request.SetDefaultWalletCard(
                        appState.Token, data, CancellationSource.Token);

                    // Verify the response
                    if (await VerifyServiceResponse(result))
                    {
                        if (result.ErrorCode == 0)
                        {
                            AnalyticsServiceHelper.TrackApiCall(PageType.ManageWallet, ApiEndpoint.SetDefaultWalletCard, false, result.ErrorCode, result.StatusCode);

                            // Update the card being used as main
                            UpdateWalletDefault(paymentId);

                            // Show popup that default card updated
                            Simplicity.UI.XF.Helpers.AnalyticsHelper.TrackPopup(
                                Simplicity.UI.XF.PromptTypes.PromptType.Prompt,
                                Simplicity.UI.XF.PromptTypes.GeneralPromptType.Onload);
                            await PopupMessage.ShowMessage(AppResources.ManageWalletPage.Popup_Heading_DefaultCardUpdated,
                                                     AppResources.ManageWalletPage.Popup_Message_DefaultCardUpdated);
                        }
                        else
                        {
                            NotBusy();
                            // Error dialog and action
                            AnalyticsServiceHelper.TrackApiError(PageType.ManageWallet, ApiEndpoint.SetDefaultWalletCard,
                                                                 result.ErrorCode, result.StatusCode);
                            await PopupMessage.Error(result.ErrorCode, (int) result.StatusCode, PageType.ManageWallet, result.ErrorDetail, result.ErrorDescription);
                            await BackPreviousPageAsync();
                        }
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // Unlike the other handlers in this class, a timeout here shows the popup but
                // stays on the page.
                if (!IsDisposed && !(CancellationSource?.IsCancellationRequested ?? false))
                {
                    await PopupMessage.ConnectionTimeout();
                }
            }
            catch (ConnectivityException)
            {
                NotBusy();
                await PopupMessage.ConnectionError();
                await BackPreviousPageAsync();
            }
            catch (Exception ex)
            {
                NotBusy();
                AppCenterHelper.TrackException(ex, PageType.ManageWallet);
                await PopupMessage.Error(int.MinValue, int.MinValue, PageType.ManageWallet);
                await BackPreviousPageAsync();
            }

            return true;
        }
    }
}
