/*
 * Lets a user report their card lost or stolen. After a confirmation popup, CancelNornenorAsync
 * sends the profile ID and card number from the current app state to the service. On success the
 * view switches from its before-cancel content to its after-cancel content. On a service error
 * code, a connection error or an unexpected exception, it clears the busy state, shows an error
 * and goes back to the previous page. LostOrStolenCardRequestData is the payload this request
 * sends.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using PriroTix.UI.Core;
using PriroTix.UI.Helpers;
using PriroTix.UI.Models;
using PriroTix.UI.Services;
using Analytics = PriroTix.UI.Helpers.AnalyticsServiceHelper;
using Simplicity.UI.XF.PromptTypes;
using Simplicity.UI.XF.Helpers;
using Xamarin.Forms;
using AppCenter = PriroTix.UI.Helpers.AppCenterHelper;

namespace PriroTix.UI.ViewModels
{
    public class LostOrStolenCardRequestData
    {
        public string ProfileID { get; set; }
        public string CardNumber { get; set; }
    }

    /// <summary>
    /// Same shape as the lost-or-stolen payload, plus an access code.
    /// </summary>
    public class MergeCardData
    {
        public string ProfileID { get; set; }
        public string CardNumber { get; set; }
        public string AccessCode { get; set; }
    }

    public class LostOrStolenViewModel : BaseViewModel
    {
        #region Fields
        private bool m_ShowBeforeCancel;
        private bool m_ShowAfterCancel;
        private string m_SupportDetails;
        #endregion

        #region Commands
        public ICommand CancelNornenorCommand
        {
            get { return new Command(CheckCancelNornenor); }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Starts on the before-cancel content. The support text is formatted from the loaded
        /// settings; a missing settings level yields null, which string.Format renders as empty
        /// text.
        /// </summary>
        public LostOrStolenViewModel()
        {
            ShowBeforeCancel = true;
            ShowAfterCancel = false;
            SupportDetails = string.Format(AppResources.LostOrStolenPage.Support, 
                ApplicationModel.Instance.ApplicationSettings?.AppSettings?.Support?.ContactEmail,
                ApplicationModel.Instance.ApplicationSettings?.AppSettings?.Support?.ContactPhone);
        }

        #endregion

        #region Properties
        public bool ShowBeforeCancel
        {
            get { return m_ShowBeforeCancel; }
            set
            {
                m_ShowBeforeCancel = value;
                OnPropertyChanged(nameof(ShowBeforeCancel));
            }
        }
        public bool ShowAfterCancel
        {
            get { return m_ShowAfterCancel; }
            set
            {
                m_ShowAfterCancel = value;
                OnPropertyChanged(nameof(ShowAfterCancel));
            }
        }

        public string SupportDetails
        {
            get { return m_SupportDetails; }
            set
            {
                m_SupportDetails = value;
                OnPropertyChanged(nameof(SupportDetails));
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Sends the popup to analytics and shows the confirmation without awaiting it. Only OK
        /// continues to the cancellation; Cancel has no action.
        /// </summary>
        private void CheckCancelNornenor()
        {
            // Analytics
            AnalyticsHelper.TrackPopup(PromptType.Information, GeneralPromptType.CancelNornenor);

            // Ask user if the really want to cancel nornenor
            PopupMessage.ShowOkCancelMessageAsync(AppResources.LostOrStolenPage.Popup_CancelNornenor_Title,
                     AppResources.LostOrStolenPage.Popup_CancelNornenor_Message,
                     AppResources.LostOrStolenPage.Popup_CancelNornenor_Ok,
                     AppResources.LostOrStolenPage.Popup_CancelNornenor_Cancel, () => CancelNornenor(), null);
        }


        private void CancelNornenor()
        {
            BeginWorkAsync(CancelNornenorAsync);
        }

        /// <summary>
        /// Returns true on every path; the outcome is shown through the view flags and popups
        /// instead. A null app state skips the request entirely. VerifyServiceResponse must pass
        /// before the error code is read, and ErrorCode 0 is the only success.
        /// </summary>
        private async Task<bool> CancelNornenorAsync()
        {
            Request request = new Request();
            try
            {
                ApplicationState appState = VerifyValidAppState();    

                if (appState != null)
                {
                    LostOrStolenCardRequestData data = new LostOrStolenCardRequestData() { ProfileID = appState.ProfileID, CardNumber = appState.CardNumber };
                    var result = await request.ReportLostOrStolenCard(appState.Token, data, CancellationSource.Token);

                    if (await VerifyServiceResponse(result))
                    {
                        if (result.ErrorCode == 0)
                        {
                            // All Good track what is going on via analytics
                            Analytics.TrackApiCall(PageType.LostOrStolenCard, ApiEndpoint.ReportLostOrStolen, false, result.ErrorCode, result.StatusCode);

                            // Swaps the visible content to the after-cancel state.
                            ShowBeforeCancel = false;
                            ShowAfterCancel = true;
                        }
                        else
                        {
                            // Stop Busy Modal
                            NotBusy();

                            // Track what is going on via analytics
                            Analytics.TrackApiError(PageType.LostOrStolenCard, ApiEndpoint.ReportLostOrStolen, result.ErrorCode, result.StatusCode);

                            await PopupMessage.Error(result.ErrorCode, (Int32)result.StatusCode, PageType.LostOrStolenCard, result.ErrorDetail, result.ErrorDescription);

                            // Seeing as Nornenor Cancellation has failed, take the user back to the Home Page
                            await BackPreviousPageAsync();
                        }
                    }
                }

                return true;
            }
            catch (OperationCanceledException)
            {
                // Stays silent when the view model is disposed or the cancellation came from
                // CancellationSource; any other cancellation is shown as a connection timeout.
                // Unlike the other failures, this path neither calls NotBusy nor goes back.
                if (!IsDisposed && !(CancellationSource?.IsCancellationRequested ?? false))
                {
                    await PopupMessage.ConnectionTimeout();
                }

                return true;
            }
            catch (ConnectivityException)
            {
                // Stop Busy Modal
                NotBusy();
                await PopupMessage.ConnectionError();

                // Seeing as Nornenor Cancellation has failed, take the user back to the Display nornenor Page
                await BackPreviousPageAsync();
            }
            catch (Exception ex)
            {
                // Stop Busy Modal
                NotBusy();

                // Don't bother calling Service Health, just exit
                AppCenter.TrackException(ex, PageType.LostOrStolenCard);

                // No service result exists here, so int.MinValue is passed as both the error code
                // and the status code.
                await PopupMessage.Error(int.MinValue, int.MinValue, PageType.LostOrStolenCard, null, null);
                await BackPreviousPageAsync();
            }

            return true;
        }

        #endregion Methods
    }
}
