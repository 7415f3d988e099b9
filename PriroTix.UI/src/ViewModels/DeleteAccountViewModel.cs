/*
 * Drives an account deletion screen. The constructor fills name, email and card number from the
 * current app state, or navigates back if there is none. The delete command validates the fields
 * and the terms checkbox, then calls the delete API inside a background work item. A success flag
 * set by that call is read in a continuation, which raises DeleteAccountCompleted and shows a
 * confirmation popup on the main thread. API and connection failures are reported through error
 * popups instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Input;
using Simplicity.UI.XF;
using Simplicity.UI.XF.Popup;
using PriroTix.AppResources;
using PriroTix.UI.Core;
using PriroTix.UI.Helpers;
using PriroTix.UI.Models;
using PriroTix.UI.Services;
using PriroTix.UI.Validations;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace PriroTix.UI.ViewModels
{
    /// <summary>
    /// Account Delete view model
    /// </summary>
    public class DeleteAccountViewModel : BaseProfileViewModel
    {
        /// <summary>
        /// Bound to the terms checkbox. Validate also requires this to be true, on top of valid
        /// fields.
        /// </summary>
        private bool m_ApprovedTermsAndConditions;
        private string m_NornenorNumber;
        private double m_HeaderHeight;
        /// <summary>
        /// Set to true by DeleteAccountAsync on success. The continuation in DeleteUserAccount
        /// reads it and resets it, so a later attempt starts from false.
        /// </summary>
        private bool m_AccountDeleted;
        /// <summary>
        /// Raised on the main thread after a successful deletion, before the confirmation popup
        /// appears.
        /// </summary>
        public event Action DeleteAccountCompleted;

        /// <summary>
        /// Gets the command that would be connected to DeleteAccount button
        /// </summary>
        /// <value>The delete account command.</value>
        public ICommand DeleteAccountCommand => new Command(DeleteUserAccount);

        public void TriggerDeleteAccountComplete()
        {
            DeleteAccountCompleted?.Invoke();
        }

        public bool ApprovedTermsAndConditions
        {
            get => m_ApprovedTermsAndConditions;
            set
            {
                m_ApprovedTermsAndConditions = value;
                OnPropertyChanged(nameof(ApprovedTermsAndConditions));
            }
        }

        public string NornenorNumber
        {
            get => m_NornenorNumber;
            set
            {
                m_NornenorNumber = value;
                OnPropertyChanged(nameof(NornenorNumber));
            }
        }

        public double HeaderHeight
        {
            get => m_HeaderHeight;
            set
            {
                m_HeaderHeight = value;
                OnPropertyChanged(nameof(HeaderHeight));
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="email">Email.</param>
        public DeleteAccountViewModel(string email)
        {
            m_Firstname = new ValidatableObject<string>();
            m_Lastname = new ValidatableObject<string>();
            m_Email = new ValidatableObject<string>();
            m_AccountDeleted = false;

            var appState = VerifyValidAppState();
            if (appState != null)
            {
                Firstname.Value = appState.FirstName;
                Lastname.Value = appState.LastName;
                Email.Value = email;
                NornenorNumber = appState.CardNumber;
                // The checkbox starts unchecked, so the user must tick it again each time this
                // view model is created.
                ApprovedTermsAndConditions = false;
            }
            else
            {
                // With no valid app state there is nothing to delete, so the page is left at once
                // and the fields keep no values.
                NavigationHelper.GoBack(true);
            }
        }

        /// <summary>
        /// Validate this instance.
        /// </summary>
        /// <returns><c>true</c>, if validate was successful, <c>false</c> otherwise.</returns>
        private bool Validate()
        {
            // The checks are collected into a list instead of being chained with &&. Every one of
            // them therefore runs, even when an earlier one fails.
            var validations = new List<bool>()
            {
                ValidateFirstname(ValidationType.Basic | ValidationType.Format),
                ValidateLastname(ValidationType.Basic | ValidationType.Format),
                ValidateEmail(ValidationType.Basic | ValidationType.Format)
            };

            var retVal = validations.All(x => x);

            // Raised whether or not validation passed, after all three field checks have run.
            TriggerValidationComplete();

            // Account for the checkbox
            return retVal && ApprovedTermsAndConditions;
        }

        /// <summary>
        /// Deletes the user account.
        /// </summary>
        private void DeleteUserAccount()
        {
            if (Validate()) 
            {
                // The continuation ignores the task result and decides success only by
                // m_AccountDeleted.
                BeginWorkAsync(async () => await DeleteAccountAsync())
                .ContinueWith(async (res) => 
                {
                    if (m_AccountDeleted)
                    {
                        m_AccountDeleted = false;
                        // The continuation may run off the UI thread, so raising the event and
                        // showing the popup are moved onto the main thread.
                        await MainThread.InvokeOnMainThreadAsync(async () =>
                        {
                            TriggerDeleteAccountComplete();

                            var okButtonText = DeleteAccountPage.DeleteAccount_Button_OK;
                            var popup = new DefaultPopupPage(
                                String.Empty,
                                DeleteAccountPage.DeleteAccount_Completed_Message,
                                string.Empty,
                                okButtonText);

                            PopupDialogResult dialogResult = await popup.ShowDialogAsync();
                            // Only an OK result navigates back. Any other dialog result leaves the
                            // page where it is.
                            if(dialogResult == PopupDialogResult.Ok)
                            {
                               NavigationHelper.GoBackAsync(true);
                            }
                        });
                    }
                });
            }
        }

        /// <summary>
        /// Deletes the account
        /// </summary>
        private async Task<bool> DeleteAccountAsync()
        {
            var request = new Request();
            try
            {
                // The app state is read again here. If it is now null, no request is sent, no
                // popup is shown and m_AccountDeleted stays false.
                var appState = VerifyValidAppState();
                if (appState != null)
                {
                    var result = await request.DeleteAccount(appState.Token, CancellationSource?.Token);
                    // Success needs both HTTP 200 and an error code of 0. For example, a 200
                    // response carrying ErrorCode 5 takes the error branch and shows the server's
                    // error details.
                    if (result.StatusCode == HttpStatusCode.OK && result.ErrorCode == 0)
                    {
                        AnalyticsServiceHelper.TrackApiCall(
                            PageType.DeleteAccount,
                            ApiEndpoint.DeleteAccount,
                            true,
                            result.ErrorCode,
                            result.StatusCode);

                        m_AccountDeleted = true;
                    }
                    else
                    {
                        AnalyticsServiceHelper.TrackApiError(
                            PageType.DeleteAccount,
                            ApiEndpoint.DeleteAccount,
                            result.ErrorCode,
                            result.StatusCode);

                        await PopupMessage.Error(result.ErrorCode,
                                                 (int)result.StatusCode,
                                                 PageType.DeleteAccount,
                                                 errorDetail: result.ErrorDetail,
                                                 errorDescription: result.ErrorDescription);
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // A cancellation shows the timeout popup only while the view model is not disposed
                // and its own source has not been cancelled. A null CancellationSource counts as
                // not cancelled, so the popup still shows.
                if (!IsDisposed && !(CancellationSource?.IsCancellationRequested ?? false))
                {
                    await PopupMessage.ConnectionTimeout();
                }
            }
            catch (ConnectivityException)
            {
                PopupMessage.ConnectionError();
            }
            catch (Exception ex)
            {
                AppCenterHelper.TrackException(ex, PageType.DeleteAccount);
                // No response exists here, so int.MinValue is passed for both the error code and
                // the status code.
                await PopupMessage.Error(int.MinValue, int.MinValue, PageType.DeleteAccount);
            }

            // Returns true on every path, including failures and a missing app state.
            return true;
        }

        /// <summary>
        /// Gets the height request.
        /// </summary>
        /// <returns>The height request.</returns>
        private double GetHeightRequest()
        {
            return HeaderHeight;
        }
    }
}
